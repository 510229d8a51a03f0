// Stand-in for the outside library CCWin, written from IMTalk's callers: the style enums its designers set.
using System.Runtime.CompilerServices;

// JustLib's list controls (also a stand-in) keep their twinkle state and items through the internals here.
[assembly: InternalsVisibleTo("JustLib")]

namespace CCWin.SkinClass
{
    public enum RoundStyle { None, All, Bottom }

    public enum ControlState { Normal }
}
