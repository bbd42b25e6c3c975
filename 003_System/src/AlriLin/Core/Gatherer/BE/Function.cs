using System.Xml.Serialization;

namespace AlriLin.Core.Gatherer.BE
{
    /// <summary>
    /// Defines a script function: an XPath Expression with %1..%10 for its arguments, or, with
    /// Type="External", a function of the IExternalFunctionsProvider ClassName in Assembly.
    /// </summary>
    [XmlRoot("Function", Namespace = "http://www.wi-alert.com/2007/XMLSchema")]
    public class Function : ScriptNode
    {
        public enum FunctionTypes { XPath, External };

        [XmlAttribute]
        public string Name;

        [XmlAttribute]
        public string Type;

        [XmlAttribute]
        public string Expression;

        [XmlAttribute]
        public string Assembly;

        [XmlAttribute]
        public string ClassName;

        public Function()
        {
        }

        public FunctionTypes FunctionType
        {
            get { return "External".Equals(Type) ? FunctionTypes.External : FunctionTypes.XPath; }
        }

        internal override OperationResults PerformOperation(ScriptOperation operation)
        {
            return operation.VisitFunction(this);
        }
    }
}
