/*
 * Holds the image URLs, pixel sizes and anchor points for three kinds of station marker: new, my
 * submitted and others' submitted. The constructor picks one of three fixed setups from the cursor
 * type id. LoadCursors downloads the three images on a thread-pool thread and stores them in the
 * public image fields. It then sets ImagesLoaded and posts MSG_CURSORS_LOADED through
 * NotificationManager, so readers should wait for that message or flag before using the images.
 */
using System;
using OccultWatcher.Config;
using System.Net;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using Shared.Notification;

namespace OccultWatcher.Config
{
  public class GMCursorTypes
  {
    #region Constants

    /// <summary>
    /// Message id posted, with this instance as the sender, once the background download has
    /// finished.
    /// </summary>
    public static byte MSG_CURSORS_LOADED = 1;
    #endregion

    #region Variables
    /// <summary>
    /// Id given to the constructor. Only 1 and 2 have their own branches; any other value,
    /// including 0 or a negative number, gets the default marker set.
    /// </summary>
    private int m_CursorType;
    /// <summary>
    /// Becomes true once all three downloads have been tried, even if some failed and left their
    /// image null.
    /// </summary>
    private bool m_ImagesLoaded = false;

    public string MarkerNewStationUrl;
    public string MarkerMySubmittedStationUrl;
    public string MarkerOtherSubmittedStationUrl;

    public int NewStationSizeX;
    public int NewStationSizeY;
    public int NewStationAnchorX;
    public int NewStationAnchorY;

    public int MyStationSizeX;
    public int MyStationSizeY;
    public int MyStationAnchorX;
    public int MyStationAnchorY;

    public int OthersStationSizeX;
    public int OthersStationSizeY;
    public int OthersStationAnchorX;
    public int OthersStationAnchorY;

    public Image MarkerNewStationImage;
    public Image MarkerMySubmittedStationImage;
    public Image MarkerOtherSubmittedStationImage;
    #endregion

    #region Properties -> Public

    public int CursorType
    {
      get
      {
        return m_CursorType;
      }
    }

    public bool ImagesLoaded
    {
      get
      {
        return m_ImagesLoaded;
      }
    }
    #endregion

    #region Methods -> Constructor

    public GMCursorTypes(int cursorTypeId)
    {
      m_CursorType = cursorTypeId;
      // Type 1 uses the same 20x34 size for all three markers. Anchor X 10 is half the width and
      // anchor Y 34 equals the height, which is the middle of the bottom edge.
      if (cursorTypeId == 1)
      {
        MarkerNewStationUrl = OWConfig.Instance.PlannerRootWebUrl + "marker1.png";
        MarkerMySubmittedStationUrl = OWConfig.Instance.PlannerRootWebUrl + "marker1.png";
        MarkerOtherSubmittedStationUrl = OWConfig.Instance.PlannerRootWebUrl + "marker2.png";

        NewStationSizeX = 20;
        NewStationSizeY = 34;
        NewStationAnchorX = 10;
        NewStationAnchorY = 34;

        MyStationSizeX = 20;
        MyStationSizeY = 34;
        MyStationAnchorX = 10;
        MyStationAnchorY = 34;

        OthersStationSizeX = 20;
        OthersStationSizeY = 34;
        OthersStationAnchorX = 10;
        OthersStationAnchorY = 34;
      }
      else if (cursorTypeId == 2)
      {
        // Type 2 copies every value from OWConfig when the object is built. Later config changes
        // are not seen unless a new instance is created.
        MarkerNewStationUrl = OWConfig.Instance.GMMarkerNewStationUrl;
        MarkerMySubmittedStationUrl = OWConfig.Instance.GMMarkerMySubmittedStationUrl;
        MarkerOtherSubmittedStationUrl = OWConfig.Instance.GMMarkerOtherSubmittedStationUrl;

        NewStationSizeX = OWConfig.Instance.GMNewStationSizeX;
        NewStationSizeY = OWConfig.Instance.GMNewStationSizeY;
        NewStationAnchorX = OWConfig.Instance.GMNewStationAnchorX;
        NewStationAnchorY = OWConfig.Instance.GMNewStationAnchorY;

        MyStationSizeX = OWConfig.Instance.GMMyStationSizeX;
        MyStationSizeY = OWConfig.Instance.GMMyStationSizeY;
        MyStationAnchorX = OWConfig.Instance.GMMyStationAnchorX;
        MyStationAnchorY = OWConfig.Instance.GMMyStationAnchorY;

        OthersStationSizeX = OWConfig.Instance.GMOthersStationSizeX;
        OthersStationSizeY = OWConfig.Instance.GMOthersStationSizeY;
        OthersStationAnchorX = OWConfig.Instance.GMOthersStationAnchorX;
        OthersStationAnchorY = OWConfig.Instance.GMOthersStationAnchorY;
      }
      else
      {
        // The default set uses three different images with different sizes; in each, anchor Y
        // equals the height, for example 63 for the 58x63 new-station image.
        MarkerNewStationUrl = OWConfig.Instance.PlannerRootWebUrl + "meade.png";
        MarkerMySubmittedStationUrl = OWConfig.Instance.PlannerRootWebUrl + "meade_gray.png";
        MarkerOtherSubmittedStationUrl = OWConfig.Instance.PlannerRootWebUrl + "meade_gray_sm.png";

        NewStationSizeX = 58;
        NewStationSizeY = 63;
        NewStationAnchorX = 23;
        NewStationAnchorY = 63;

        MyStationSizeX = 45;
        MyStationSizeY = 48;
        MyStationAnchorX = 20;
        MyStationAnchorY = 48;

        OthersStationSizeX = 48;
        OthersStationSizeY = 53;
        OthersStationAnchorX = 19;
        OthersStationAnchorY = 53;
      }
    }
    #endregion Constructor
    #region Methods -> Public

    /// <summary>
    /// Returns at once; the download runs later on a pool thread. Calling it again queues another
    /// download that overwrites the image fields.
    /// </summary>
    public void LoadCursors()
    {
      ThreadPool.QueueUserWorkItem(GetImagesFromTheWeb);
    }

    private void GetImagesFromTheWeb(Object state)
    {
      // The array order must match the assignments after the loop: index 0 is new, 1 is my
      // submitted and 2 is others' submitted.
      String[] markerUrls = new String[]{MarkerNewStationUrl
                                          ,MarkerMySubmittedStationUrl
                                          ,MarkerOtherSubmittedStationUrl};
      Image[] images = new Image[markerUrls.Length];

      for (int i = 0; i < markerUrls.Length; i++)
      {
        // Each URL has its own try, so a failed download is only traced and leaves its slot null
        // while the other images still load.
        try
        {
          HttpWebRequest httpReq = (HttpWebRequest)WebRequest.Create(markerUrls[i]);
          HttpWebResponse resp = (HttpWebResponse)httpReq.GetResponse();
          Image img = global::System.Drawing.Image.FromStream(resp.GetResponseStream());
          images[i] = img;
        }
        catch (Exception ex)
        {
          Trace.WriteLine(ex);
        }
      }
      MarkerNewStationImage = images[0];
      MarkerMySubmittedStationImage = images[1];
      MarkerOtherSubmittedStationImage = images[2];

      // The flag is set before the message is posted, so a handler receiving the message already
      // sees ImagesLoaded as true.
      m_ImagesLoaded = true;
      NotificationManager.PostMessage(this, MSG_CURSORS_LOADED, true);
    }


    #endregion
  }
}
