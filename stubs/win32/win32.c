/* Stand-in for winmm.dll and msvcrt.dll under Mono, mapped by the <dllmap> lines of
 * PledgeForm.exe.config and built beside PledgeForm.exe by the program's build.
 * waveOutGetVolume/waveOutSetVolume keep the wave-out volume in this process, PlaySound accepts
 * a RIFF/WAVE buffer (TRUE) and refuses anything else, _fpreset resets the floating-point
 * environment. No sound reaches a device. */
#include <fenv.h>
#include <string.h>

static unsigned int volume = 0xFFFFFFFF;

int waveOutGetVolume(void *hwo, unsigned int *pdwVolume)
{
    *pdwVolume = volume;
    return 0;
}

int waveOutSetVolume(void *hwo, unsigned int dwVolume)
{
    volume = dwVolume;
    return 0;
}

int PlaySound(const unsigned char *sound, void *hmod, unsigned int flags)
{
    return sound != 0 && memcmp(sound, "RIFF", 4) == 0 && memcmp(sound + 8, "WAVE", 4) == 0;
}

void _fpreset(void)
{
    fesetenv(FE_DFL_ENV);
}
