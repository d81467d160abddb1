/*
 * Declares a type with no state and only a parameterless constructor.
 */
namespace RecoveryAlgorithms.Models
{
    public class SQLiteDatabase
    {
        public SQLiteDatabase()
        {

        }
    }
}
