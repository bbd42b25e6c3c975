namespace AlriLin.Core.Gatherer
{
    /// <summary>
    /// a way to run a gathering
    /// </summary>
    /// <remarks>
    /// can be <see cref="Processor"/> or <see cref="Interpreter"/>
    /// </remarks>
    public enum GatheringMethod
    {
        /// <summary>
        /// assemblies rather than predefined core functions should be used
        /// </summary>
        Processor = 0,

        /// <summary>
        /// predefined core functions
        /// </summary>
        Interpreter,

        /// <summary>
        /// the name the program uses for <see cref="Processor"/>
        /// </summary>
        UseDotNetXslProcessor = Processor,

        /// <summary>
        /// the name the program uses for <see cref="Interpreter"/>
        /// </summary>
        UseMsXml = Interpreter
    }
}
