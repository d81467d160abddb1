namespace Root
{
    /// <summary>
    /// Gives adb root access to the phone and reads which phone it is.
    /// </summary>
    public class RootClass
    {
        private string _brand = "";

        /// <summary>
        /// Restarts adbd as root and reads the phone's brand; false when no phone answers.
        /// </summary>
        public bool SetDevice()
        {
            Adb.Run("root");
            _brand = Adb.Run("shell getprop ro.product.brand").Trim();
            return _brand != "";
        }

        /// <summary>
        /// The brand as the phone reports it, or in upper case.
        /// </summary>
        public string GetDeviceBrand(bool upperCase)
        {
            return upperCase ? _brand.ToUpper() : _brand;
        }
    }
}
