using System;
using System.Runtime.InteropServices;

namespace Pledge
{
    /// <summary>
    /// Resets the floating-point unit, which printer and other native drivers can leave changed.
    /// </summary>
    public class FixFPU
    {
        [DllImport("msvcrt.dll")]
        private static extern void _fpreset();

        public static void ResetFPU()
        {
            _fpreset();
        }
    }
}
