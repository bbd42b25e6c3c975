/*
 * Holds two pieces of data support: a report with three settable long counters (all bytes, old
 * bytes, cached content), and DataManager, which exposes one shared IDataManager backed by the
 * file-system implementation.
 */
using AlriLin.Core.Data;

namespace AlriLin.Core.Data
{
  public class SpaceUsageReport
  {
    private long m_AllBytes;
    private long m_OldBytes;
    private long m_CachedContent;

    public long AllBytes
    {
      get { return m_AllBytes; }
      set { m_AllBytes = value; }
    }

    public long OldBytes
    {
      get { return m_OldBytes; }
      set { m_OldBytes = value; }
    }

    public long CachedContent
    {
      get { return m_CachedContent; }
      set { m_CachedContent = value; }
    }
  }
}

namespace AlriLin.Core.Data
{
  using System.Security.Permissions;
  /// <summary>
  /// A LinkDemand checks, when a call is linked rather than on every call, that the immediate
  /// caller is strong-named with this public key.
  /// </summary>
  [System.Security.Permissions.StrongNameIdentityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand,PublicKey="0024000004800000940000000602000000240000525341310004000001000100dd1c09973d77047fc9308692e3d53dd7bf42eab36e1f179e2c2aff992c818a0f035ca3b448fdaeb492ea202c6a94366ff74bac5fac35e91eef078c4f860b47aad1a3ee46b0e677d917bd12ea9cd401157ff953ad873cee15d0f2078c15e9100b66b1652a33d09cdc70cf5f50c9a2e37d72051c153e543cb5a5fa5cd4a675e5c0")]
  internal class DataManager
  {
    public DataManager()
    {
    }
		/// <summary>
		/// Created at type initialization; every reader of Instance shares this one
		/// FileSystemDataManager unless the public field is reassigned.
		/// </summary>
		public static IDataManager Instance = new FileSystemDataManager();
  }
}
