// 替身（stand-in）：签名引擎的 COM 组件 NSPdfSignCom.PdfSignCom 由安装好的产品在 Windows 上注册，
// 这里拿不到。MainWindow 只创建它，不调用任何成员，所以这个替身只让程序能编译、能创建它，
// 不做任何签名、加密或解密。
namespace NSPdfSignCom
{
    public class PdfSignCom
    {
    }
}
