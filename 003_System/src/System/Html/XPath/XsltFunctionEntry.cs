namespace System.Html.XPath {
    using System;
    using System.Xml.XPath;

    /// <summary>
    /// This structure stores function information: It's minimum and maximum arguments, return type
    /// or expected argument types (as well as the expected number of arguments.
    /// </summary>
    internal struct XsltFunctionEntry {

        /// <summary>
        /// Gets the minimum number of arguments
        /// </summary>
        public readonly Int32 MinArgs;

        /// <summary>
        /// Gets the maximum number of arguments
        /// </summary>
        public readonly Int32 MaxArgs;

        /// <summary>
        /// Gets the return type (the type the function returns).
        /// </summary>
        public readonly XPathResultType ReturnType;

        /// <summary>
        /// Gets the argument types (an array of types for each argument to ensure all the arguments are correct).
        /// </summary>
        public readonly XPathResultType[] ArgTypes;

        /// <summary>
        /// Gets the function name.
        /// </summary>
        public readonly String FunctionName;

        /// <summary>
        /// Gets the function prefix (for the purpose of identifying their namespace).
        /// </summary>
        public readonly String Prefix;

        /// <summary>
        /// Initializes a new instance of the <see cref="XsltFunctionEntry"/> structure.
        /// </summary>
        /// <param name="prefix">The prefix.</param>
        /// <param name="functionName">The name of the function.</param>
        /// <param name="minArgs">The minimum arguments.</param>
        /// <param name="maxArgs">The maximum arguments.</param>
        /// <param name="returnType">The return type.</param>
        /// <param name="argTypes">The types of the arguments.</param>
        public XsltFunctionEntry(String prefix, String functionName, Int32 minArgs, Int32 maxArgs, 
                                 XPathResultType returnType, XPathResultType[] argTypes) {
            // Every readonly field of a struct must be assigned before the constructor returns, so
            // no field can be left out here. default(XsltFunctionEntry) still gives null names and
            // zero argument counts.
            this.MinArgs = minArgs;
            this.MaxArgs = maxArgs;
            this.ReturnType = returnType;
            // The array is stored by reference. readonly fixes the field but not the elements, so
            // a caller that later changes the array also changes this entry.
            this.ArgTypes = argTypes;
            this.FunctionName = functionName;
            this.Prefix = prefix;
        }
	}
}
