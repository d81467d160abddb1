namespace RecoveryAlgorithms.Utils
{
    /// <summary>
    /// Texts shown in place of a value that could not be recovered.
    /// </summary>
    public static class StringUtils
    {
        public const string EmptyStringBlankSpace = " ";
        public const string EmptyStringHyphen = "-";
    }
}
