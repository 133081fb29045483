// STAND-IN for the COM type library "Microsoft Shell Controls And Automation" (Shell32, shell32.dll), which only a
// COM reference on Windows generates. [ComImport] dispatch interfaces with the Windows GUIDs and only the members
// txtSelTerminal calls (bound by name on the real COM objects). Under Mono there is no COM: creating Shell throws
// and txtSelTerminal takes its own error path.
using System.Runtime.InteropServices;

namespace Shell32
{
    [ComImport, Guid("286E6F1B-7113-4355-9562-96B7E9D64C54"), CoClass(typeof(ShellClass)), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Shell
    {
        Folder NameSpace(object vDir);
    }

    [ComImport, Guid("13709620-C279-11CE-A49E-444553540000"), ClassInterface(ClassInterfaceType.None)]
    public class ShellClass
    {
    }

    [ComImport, Guid("BBCBDE60-C3FF-11CE-8350-444553540000"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Folder
    {
        FolderItem ParseName(string bName);
    }

    [ComImport, Guid("FAC32C80-CBE4-11CE-8350-444553540000"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface FolderItem
    {
        object GetLink { get; }
    }

    [ComImport, Guid("88A05C00-F000-11CE-8350-444553540000"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ShellLinkObject
    {
        string Path { get; set; }
    }
}
