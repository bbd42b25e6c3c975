namespace Shared.VisieR.Lib
{
}
