/*
 * Managed layouts of the Win32 INPUT, MOUSEINPUT, KEYBDINPUT and HARDWAREINPUT structures for
 * SendInput. The union puts all three input kinds at offset zero, so the struct is as large as its
 * biggest member and the type field decides which member holds the data.
 */
using System.Runtime.InteropServices;

namespace Miteren.Tools
{
    /// <summary>
    /// 定义了 INPUT 结构体，用于封装输入事件信息
    /// </summary>
    public struct INPUT
    {
        public uint type;
        public INPUT_UNION u;
    }

    /// <summary>
    /// Explicit layout with every field at offset zero copies the native C union, where the members
    /// share the same memory.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct INPUT_UNION
    {
        [FieldOffset(0)]
        public MOUSEINPUT mi;

        [FieldOffset(0)]
        public KEYBDINPUT ki;

        [FieldOffset(0)]
        public HARDWAREINPUT hi;
    }

    /// <summary>
    /// KeyBoard
    /// </summary>
    public struct KEYBDINPUT
    {
        public ushort wVk;
        public ushort wScan;
        public uint dwFlags;
        public uint time;
        public IntPtr dwExtraInfo;
    }

    /// <summary>
    /// MOUSE
    /// </summary>
    public struct MOUSEINPUT
    {
        public int dx;
        public int dy;
        public uint mouseData;
        public uint dwFlags;
        public uint time;
        public IntPtr dwExtraInfo;
    }

    public struct HARDWAREINPUT
    {
        public uint uMsg;
        public ushort wParamL;
        public ushort wParamH;
    }
}
