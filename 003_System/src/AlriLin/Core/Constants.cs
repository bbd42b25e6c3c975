/*
 * Holds one shared constant, the XML schema namespace URI used by AlriLin.
 */
namespace AlriLin.Core
{
  public class Constants
  {
    #region Schema Namespaces

    public const string ALRILIN_SCHEMA_NAMESPACE = "http://www.watch-schemas.example/2007/XMLSchema";

    #endregion
  }
}
