// ExcelManager imports this namespace; nothing in it is used.
namespace FaceServerManager.Helper
{
}
