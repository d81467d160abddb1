/*
 * Contract for recovered records: a row id, a write-only recovered flag, and equality comparison.
 */
namespace RecoveryAlgorithms.Models
{
    public interface IRecoveryObject
    {
        long RowId { get; set; }
        bool Recovered { set; }
        bool IsEqual(IRecoveryObject recoveryObject);
    }
}
