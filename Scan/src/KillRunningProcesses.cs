namespace Root
{
    public class KillRunningProcesses
    {
        /// <summary>
        /// Ends the adb server that the program's adb started.
        /// </summary>
        public void Kill()
        {
            Adb.Run("kill-server");
        }
    }
}
