/*
 * Lists device makers whose names are matched as strings against pattern supported versions.
 */
namespace RecoveryAlgorithms.Models
{
    public enum AndroidProducts
    {
        HTC,
        LG,
        Samsung,
        Sony,
        Nexus
    }
}
