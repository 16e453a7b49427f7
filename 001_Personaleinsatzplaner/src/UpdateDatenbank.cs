using System.Collections.Generic;
using System.Data.SqlClient;
namespace Personaleinsatzplaner  {
    public static partial class UpdateDatenbank {

        /// <summary>
        /// Maps each script number to the SQL script text for that update.
        /// </summary>
        static Dictionary<int, string> versionen;
    }
}
