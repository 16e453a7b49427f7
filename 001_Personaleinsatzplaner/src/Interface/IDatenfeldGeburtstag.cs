/*
 * Contract for a birthday stored as a non-nullable DateTime.
 */
using System;

namespace Personaleinsatzplaner.Interface
{
    public interface IDatenfeldGeburtstag
    {
        DateTime Geburtstag { get; set; }
    }
}
