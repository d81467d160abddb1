/*
 * Android releases, matched by their ToString names, so renaming a member changes which patterns
 * apply.
 */
namespace RecoveryAlgorithms.Models
{
    public enum AndroidVersions
    {
        Android23,
        Android21,
        Android22,
        Android40,
        Android41,
        Android43
    }
}
