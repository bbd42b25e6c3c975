using System.Windows.Forms;

namespace OccultWatcher.Core
{
    /// <summary>
    /// abstract interface to a language mananger
    /// </summary>
    public interface ILanguageManager
    {
        /// <summary>
        /// gets the language resource for <paramref name="resourceName"/>
        /// </summary>
        /// <param name="resourceName">the resource to be fetched</param>
        /// <returns>the string value of the resource</returns>
        string GetString(string resourceName);

        /// <summary>
        /// gets the language resource for <paramref name="resourceName"/>
        /// </summary>
        /// <param name="resourceName">the resource to be fetched</param>
        /// <returns>the string value of the resource</returns>
        /// <param name="defaultValue">value to be returned if no resource is found for the key</param>
        string GetString(string resourceName, string defaultValue);

        /// <summary>
        /// adds a new resource (may overlap an existing one)
        /// </summary>
        /// <param name="resourceName">resource name (key)</param>
        /// <param name="value">resource value</param>
        void AddResource(string resourceName, string value);

        /// <summary>
        /// goes thru all the controls within a form and sets appropriate properties for 
        /// right to left localizations
        /// </summary>
        /// <param name="rootForm"></param>
        void ConfigureRightToLeft(Form rootForm);

        /// <summary>
        /// short description of the language to which the current instance of <see cref="ILanguageManager"/>
        /// applies to
        /// </summary>
        string LanguageName { get; }

        /// <summary>
        /// gets the language code for language described by this instance of <see cref="ILanguageManager"/>
        /// </summary>
        int Language { get; }

        /// <summary>
        /// A sort key for this language manager. Nothing here sets its range or requires it to be
        /// unique, so code that orders several managers by it must cope with equal values and
        /// decide for itself how ties are broken.
        /// </summary>
        long Order { get; }
    }
}
