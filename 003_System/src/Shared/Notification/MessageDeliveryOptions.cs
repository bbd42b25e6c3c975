using System.Windows.Forms;

namespace Shared.Notification
{
}
