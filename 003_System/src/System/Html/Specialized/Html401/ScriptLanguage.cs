namespace System.Html.Specialized.Html401
{
    /// <summary>
    /// define possible scripting languages used in HTML pages
    /// </summary>
    public enum ScriptLanguage
    {
        /// <summary>
        /// <see langword="Tcl"/>
        /// </summary>
        Tcl = 0,

        /// <summary>
        /// <see langword="JavaScript"/>
        /// </summary>
        JavaScript,

        /// <summary>
        /// <see langword="VbScript"/>
        /// </summary>
        VBScript
    }
}
