using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Win32
{
    /// <summary>
    /// Sound through winmm.dll: the program's embedded WAV files and the wave-out volume.
    /// </summary>
    public class Winmm
    {
        private const uint SND_SYNC = 0x0000;
        private const uint SND_NODEFAULT = 0x0002;
        private const uint SND_MEMORY = 0x0004;

        [DllImport("winmm.dll")]
        private static extern bool PlaySound(byte[] sound, IntPtr hmod, uint flags);

        [DllImport("winmm.dll")]
        private static extern int waveOutGetVolume(IntPtr hwo, out uint volume);

        [DllImport("winmm.dll")]
        private static extern int waveOutSetVolume(IntPtr hwo, uint volume);

        /// <summary>Plays the WAV embedded in the program under the given name.</summary>
        public static bool PlayWavResource(string name)
        {
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name);
            if (stream == null)
                return false;
            byte[] sound = new byte[stream.Length];
            stream.Read(sound, 0, sound.Length);
            stream.Close();
            return PlaySound(sound, IntPtr.Zero, SND_SYNC | SND_MEMORY | SND_NODEFAULT);
        }

        /// <summary>The wave-out volume: left channel in the low word, right in the high.</summary>
        public static uint GetVolume()
        {
            uint volume;
            waveOutGetVolume(IntPtr.Zero, out volume);
            return volume;
        }

        public static void SetVolume(uint volume)
        {
            waveOutSetVolume(IntPtr.Zero, volume);
        }
    }
}
