/*
 * Exception that keeps the attribute key, the value already stored and the value that replaced it.
 * The message puts all three into a text formatted with the invariant culture, so its wording does
 * not depend on the current locale.
 */
namespace System.Html.Specialized
{
  using System.Globalization;
  using System.Runtime.Serialization;

  [Serializable]
  internal sealed class DuplicatedAttributeOverwrittenException<T> : Exception
  {
    public T ExistingValue
    {
      get { return m_ExistingValue; }
    }

    public T NewValue
    {
      get { return m_NewValue; }
    }

    public String Key
    {
      get { return m_Key; }
    }

    internal DuplicatedAttributeOverwrittenException(
        String key,
        T existingValue,
        T newValue)
        : base(String.Format(
            CultureInfo.InvariantCulture,
            "Arrtibute '{0}' with value '{1}' is already defined. "
            + "The value has been overwritten with '{2}'",
            key,
            existingValue,
            newValue))
    {
      m_ExistingValue = existingValue;
      m_NewValue = newValue;
      m_Key = key;
    }

    /// <summary>
    /// Serialization constructor. It passes the data only to the base Exception.
    /// </summary>
    private DuplicatedAttributeOverwrittenException(
        SerializationInfo si,
        StreamingContext sc)
        : base(si, sc)
    {
    }

    private T m_ExistingValue;
    private T m_NewValue;
    private String m_Key;
  }
}
