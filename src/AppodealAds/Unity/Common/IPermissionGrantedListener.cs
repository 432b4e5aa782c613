namespace AppodealAds.Unity.Common
{
    /// <summary>
    /// This interface declares method that will be called by Appodeal SDK on your Unity project.
    /// Use this interface if you need Appodeal SDK permission processing
    /// </summary>
    public interface IPermissionGrantedListener
    {
        /// <summary>
        /// Implementers must provide both handlers, even if only one permission is ever requested.
        /// </summary>
        void writeExternalStorageResponse(int result);

        void accessCoarseLocationResponse(int result);
    }
}
