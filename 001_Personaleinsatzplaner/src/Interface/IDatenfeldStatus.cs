/*
 * Contract for objects that hold a settable assignment status, BOEinteilungStatus.
 */
namespace Personaleinsatzplaner.Interface
{
    public interface IDatenfeldStatus
    {
        BOEinteilungStatus Status { get; set; }
    }
}
