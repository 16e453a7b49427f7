/*
 * Wraps one training selection, under the "Was" category, for editing.
 */
using System.ComponentModel;

namespace Personaleinsatzplaner.Parameter
{

    public class ParamTraining
    {
        [Category("Was")]
        public BOTraining Training { get; set; }
    }
}
