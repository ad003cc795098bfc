namespace Mivalor.Logic
{
    public static class GeneralOperation
    {
        public static bool IsAppleDevice { get; set; }

        /// <summary>
        /// Adapts an image path to the current platform.
        /// </summary>
        /// <param name="currentPath">image path</param>
        /// <returns>Returns a string</returns>
		public static string ToCurrentPlatform ( this string currentPath )
        {

            // On Apple devices "a.png" becomes "nodpi/a.png". Other platforms get the path
            // unchanged.
            if(IsAppleDevice)
            {
                return string.Format("nodpi/{0}", currentPath);
            }

            
            return currentPath;
        }
    }
}
