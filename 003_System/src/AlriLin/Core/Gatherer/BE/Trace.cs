namespace AlriLin.Core.Gatherer.BE
{
  using System.Xml;
  using System.Xml.Serialization;

  /// <summary>
  /// Script step that is serialized as a Trace element. Running it dispatches back to the operation
  /// through VisitTrace.
  /// </summary>
  [XmlRoot("Trace", Namespace = "http://www.wi-alert.com/2007/XMLSchema")]
  public class Trace : ScriptNode
  {
    [XmlAttribute]
    public string Value;

    /// <summary>
    /// The name of the JavaScript variable that is repository for written content
    /// </summary>
    [XmlAttribute]
    public string TargetContent;

    /// <summary>
    /// XmlSerializer needs a public parameterless constructor.
    /// </summary>
    public Trace()
    {
    }

    internal override OperationResults PerformOperation(ScriptOperation operation)
    {
      return operation.VisitTrace(this);
    }
  }
}
