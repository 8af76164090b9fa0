/*
 * Stand-in for the Windows multimedia timer calls of winmm.dll that PIDMonitor.exe imports
 * (Program.cs): timeBeginPeriod and timeEndPeriod. Linux timers already run at a fine resolution,
 * so there is no period to raise: both calls answer success (TIMERR_NOERROR).
 * Built by PIDMonitor/PIDMonitor.csproj with gcc into bin/libwinmm.so, where Mono finds it
 * for DllImport("winmm.dll").
 */
#define TIMERR_NOERROR 0u

unsigned int timeBeginPeriod(unsigned int uPeriod)
{
	return TIMERR_NOERROR;
}

unsigned int timeEndPeriod(unsigned int uPeriod)
{
	return TIMERR_NOERROR;
}
