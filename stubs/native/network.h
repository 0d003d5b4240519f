/* Stand-in for the Windows machines of a network, as the native stand-ins (icmp.dll,
 * netapi32.dll) see them: reads the host files of the plain stand-in network. The format and the
 * local-machine rule are described at the top of stubs/System.Management/Management.cs; only the
 * [host] and [share] sections matter here. Folder: env IQ_NETWORK, else "network" beside the .so. */
#ifndef NETWORK_H
#define NETWORK_H

typedef struct {
	char *name, *path, *remark;
	unsigned long type;
} net_share;

typedef struct {
	char *file, *name, *domain, *ip;
	int is_domain, ping, is_local;
	int nshares;
	net_share *shares;
} net_host;

/* Loads every host (sorted by file name); returns the count, *hosts to free with net_free. */
int net_load(net_host **hosts);
void net_free(net_host *hosts, int n);
/* The host a name, address, "\\name", DNS name or "" / "." / "localhost" (the local machine)
 * names, or NULL. */
net_host *net_find(net_host *hosts, int n, const char *target);
/* The local host, or NULL. */
net_host *net_local(net_host *hosts, int n);
int net_eq(const char *a, const char *b);

#endif
