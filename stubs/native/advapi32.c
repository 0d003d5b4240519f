/* Stand-in for advapi32.dll (Windows security API): LogonUser, as
 * 013_solvoDor/src/Common/Tools/ImpersonateUser.cs declares it. A plain stand-in for the Windows
 * logon: it checks nothing and succeeds for any user and password. The dummy token is the
 * process's own effective user id, because Mono's WindowsIdentity.Impersonate on Linux switches
 * to the uid a token holds: impersonating this token changes nothing. */
#include <unistd.h>

int LogonUser(const char *user, const char *domain, const char *password, int logon_type,
	int logon_provider, void **token)
{
	(void)user;
	(void)domain;
	(void)password;
	(void)logon_type;
	(void)logon_provider;
	*token = (void *)(long)geteuid();
	return 1;
}
