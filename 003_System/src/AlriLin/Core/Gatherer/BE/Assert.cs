/*
 * Script element deserialized from an Assert node, whose XML attributes carry the test expression,
 * the content it is evaluated against, the kind of test and the failure setting. Processor.Assert
 * evaluates Test against TargetContent and uses the three Is… properties to decide how the result
 * is judged. It then uses OnFailureAction to choose between aborting, moving to the next loop pass
 * or carrying on.
 */
using System;
using System.Xml;

namespace AlriLin.Core.Gatherer.BE
{
    /// <summary>
    /// Represents an Assert script element
    /// </summary>
    [System.Xml.Serialization.XmlRoot("Assert", Namespace = "http://www.wi-alert.com/2007/XMLSchema")]
    public class Assert : ScriptNode
    {
        [System.Xml.Serialization.XmlAttribute]
        public string Type;

        [System.Xml.Serialization.XmlAttribute]
        public string Test;

        [System.Xml.Serialization.XmlAttribute]
        public string Message;

        [System.Xml.Serialization.XmlAttribute]
        public string TargetContent;

        [System.Xml.Serialization.XmlAttribute]
        public string OnFailure;

        public Assert()
        { 
        }

        /// <summary>
        /// Double dispatch: the Assert hands itself to the operation's VisitAssert, so the visitor
        /// decides what an Assert does.
        /// </summary>
        internal override OperationResults PerformOperation(ScriptOperation operation)
        {
            return operation.VisitAssert(this);
        }

        public bool IsExistsAsert
        {
            get { return "Exists".Equals(Type); }
        }

        public bool IsValueTest
        {
            get { return "ValueTest".Equals(Type); }
        }

        public bool IsNotBlankTest
        {
            get { return "IsNotBlank".Equals(Type); }
        }

        /// <summary>
        /// OnFailure is matched ordinally and case-sensitively, so null, empty or any other
        /// spelling, such as "continue" in lower case, yields Abort.
        /// </summary>
        public FailureAction OnFailureAction
        {
            get {
                if ("Continue".Equals(OnFailure))
                {
                    return FailureAction.Continue;
                }
                else if ("ContinueLoop".Equals(OnFailure))
                {
                    return FailureAction.ContinueLoop;
                }
                else if ("Trace".Equals(OnFailure))
                {
                    return FailureAction.Trace;
                }
                else 
                {
                    return FailureAction.Abort;
                }
            }
        }

        public enum FailureAction { ContinueLoop = 0, Continue = 1, Abort = 2, Trace = 3 };
    }
}
