namespace SelleZo.MEFI.FlashLoader
{
    /// <summary>
    /// Receives progress and status information during flashing.
    /// </summary>
    public interface IProgressIndicator
    {
        /// <summary>
        /// The interface sets no range; callers define the progress scale.
        /// </summary>
        void SetProgress(int progress);

        void SetInfoText(string info);

        void SetPrimaryProgress(int progress);
    }
}
