/* Stand-in for kernel32.dll: CloseHandle, as 013_solvoDor/src/Common/Tools/ImpersonateUser.cs
 * declares it, for the dummy logon token of the advapi32 stand-in (nothing to close). Mono's own
 * config sends every kernel32.dll import to the runtime itself, so solvoDor.dll.config maps
 * kernel32.dll to this library. */

int CloseHandle(void *handle)
{
	(void)handle;
	return 1;
}
