namespace OccultWatcher.Core
{
    /// <summary>
    /// this interface is implemented by classes that provide English text that otherwise would be hardcoded
    /// </summary>
    public interface IBaseLanguageResource
    {
        /// <summary>
        /// implementing classes should register their string resources and corresponding English values within 
        /// </summary>
        /// <param name="target">the <see cref="ILanguageManager"/> instance</param>
        void LoadEnglishResources(ILanguageManager target);
    }
}
