/* Stand-in for netapi32.dll (Windows network management API): NetServerEnum (level 101),
 * NetShareEnum (level 0), NetShareGetInfo (level 2), NetWkstaGetInfo (level 100), DsGetDcName and
 * NetApiBufferFree, as 013_solvoDor/src/Common/Tools/Discovery*.cs declares and calls them.
 * Answers from the host files of the stand-in network (network.c). Structures are laid out as
 * those C# declarations marshal on 64-bit Mono: strings read as LPWStr or CharSet.Unicode are
 * UTF-16; DsGetDcName is CharSet.Auto, which Mono on Linux marshals as UTF-8, so its arguments
 * and DOMAIN_CONTROLLER_INFO strings are UTF-8. Each result is one buffer (structures, then
 * strings) freed by NetApiBufferFree. Buffers are placed in the low 2 GB of the address space:
 * Discovery.GetShares steps through entries with IntPtr.ToInt32().
 * Server types: every host is a workstation and server on NT; in a domain (domaintype=domain),
 * the first host (by file name) is its domain controller, the others domain members. */
#define _GNU_SOURCE
#include "network.h"
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/mman.h>

#define NERR_Success 0
#define ERROR_BAD_NETPATH 53
#define ERROR_INVALID_LEVEL 124
#define ERROR_NOT_ENOUGH_MEMORY 8
#define ERROR_NO_SUCH_DOMAIN 1355
#define NERR_NetNameNotFound 2310
#define ERROR_NO_BROWSER_SERVERS_FOUND 6118

#define SV_TYPE_WORKSTATION 0x1
#define SV_TYPE_SERVER 0x2
#define SV_TYPE_DOMAIN_CTRL 0x8
#define SV_TYPE_DOMAIN_MEMBER 0x100
#define SV_TYPE_NT 0x1000
#define SV_TYPE_SERVER_NT 0x8000
#define SV_TYPE_ALL 0xFFFFFFFFu
#define PLATFORM_ID_NT 500

typedef uint16_t WCHAR;

typedef struct {
	uint32_t platform_id;
	WCHAR *name;
	uint32_t version_major, version_minor, type;
	WCHAR *comment;
} SERVER_INFO_101;

typedef struct {
	WCHAR *netname;
} SHARE_INFO_0;

typedef struct {
	WCHAR *netname;
	uint32_t type;
	WCHAR *remark;
	uint32_t permissions, max_uses, current_uses;
	WCHAR *path, *passwd;
} SHARE_INFO_2;

typedef struct {
	uint32_t platform_id;
	WCHAR *computername, *langroup;
	uint32_t ver_major, ver_minor;
} WKSTA_INFO_100;

typedef struct {
	char *dc_name, *dc_address;
	int32_t dc_address_type;
	uint8_t domain_guid[16];
	char *domain_name, *dns_forest_name;
	int32_t flags;
	char *dc_site_name, *client_site_name;
} DOMAIN_CONTROLLER_INFO;

/* ---- buffers: [size][pad] data, mapped low when possible ---- */

static void *buffer_alloc(size_t n)
{
	size_t total = n + 16;
	char *p = MAP_FAILED;
#ifdef MAP_32BIT
	p = mmap(NULL, total, PROT_READ | PROT_WRITE, MAP_PRIVATE | MAP_ANONYMOUS | MAP_32BIT, -1, 0);
#endif
	if (p == MAP_FAILED)
		p = mmap(NULL, total, PROT_READ | PROT_WRITE, MAP_PRIVATE | MAP_ANONYMOUS, -1, 0);
	if (p == MAP_FAILED)
		return NULL;
	*(size_t *)p = total;
	return p + 16;
}

uint32_t NetApiBufferFree(void *buffer)
{
	if (buffer) {
		char *p = (char *)buffer - 16;
		munmap(p, *(size_t *)p);
	}
	return NERR_Success;
}

/* ---- text ---- */

static uint32_t utf8_next(const unsigned char **s)
{
	const unsigned char *p = *s;
	uint32_t c = *p++;
	int more = c >= 0xf0 ? 3 : c >= 0xe0 ? 2 : c >= 0xc0 ? 1 : 0;
	if (c >= 0x80 && more == 0)
		c = 0xfffd;
	else if (more)
		c &= 0x3fu >> more;
	for (; more; more--, p++) {
		if ((*p & 0xc0) != 0x80) {
			c = 0xfffd;
			break;
		}
		c = c << 6 | (*p & 0x3fu);
	}
	*s = p;
	return c;
}

/* UTF-16 units of a UTF-8 string, terminator included. */
static size_t wide_len(const char *s)
{
	const unsigned char *p = (const unsigned char *)(s ? s : "");
	size_t n = 1;
	while (*p)
		n += utf8_next(&p) > 0xffff ? 2 : 1;
	return n;
}

/* Writes s as UTF-16 at *at and moves *at past it. */
static WCHAR *put_wide(char **at, const char *s)
{
	const unsigned char *p = (const unsigned char *)(s ? s : "");
	WCHAR *start = (WCHAR *)*at, *w = start;
	while (*p) {
		uint32_t c = utf8_next(&p);
		if (c > 0xffff) {
			c -= 0x10000;
			*w++ = (WCHAR)(0xd800 + (c >> 10));
			*w++ = (WCHAR)(0xdc00 + (c & 0x3ff));
		} else
			*w++ = (WCHAR)c;
	}
	*w++ = 0;
	*at = (char *)w;
	return start;
}

static char *put_narrow(char **at, const char *s)
{
	char *start = *at;
	strcpy(start, s);
	*at += strlen(s) + 1;
	return start;
}

/* A UTF-16 argument as UTF-8 (malloc'd; "" for NULL). */
static char *narrow(const WCHAR *w)
{
	size_t n = 0, i = 0;
	char *s;
	while (w && w[n])
		n++;
	s = malloc(n * 3 + 1);
	for (; w && *w; w++) {
		uint32_t c = *w;
		if (c >= 0xd800 && c < 0xdc00 && w[1] >= 0xdc00 && w[1] < 0xe000) {
			c = 0x10000 + ((c - 0xd800) << 10) + (w[1] - 0xdc00u);
			w++;
		} else if (c >= 0xd800 && c < 0xe000)
			c = '?';
		if (c < 0x80)
			s[i++] = (char)c;
		else if (c < 0x800) {
			s[i++] = (char)(0xc0 | c >> 6);
			s[i++] = (char)(0x80 | (c & 0x3f));
		} else if (c < 0x10000) {
			s[i++] = (char)(0xe0 | c >> 12);
			s[i++] = (char)(0x80 | (c >> 6 & 0x3f));
			s[i++] = (char)(0x80 | (c & 0x3f));
		} else {
			s[i++] = (char)(0xf0 | c >> 18);
			s[i++] = (char)(0x80 | (c >> 12 & 0x3f));
			s[i++] = (char)(0x80 | (c >> 6 & 0x3f));
			s[i++] = (char)(0x80 | (c & 0x3f));
		}
	}
	s[i] = 0;
	return s;
}

/* ---- the network ---- */

static const char *domain_or_local(const char *domain, net_host *hosts, int n)
{
	net_host *local = net_local(hosts, n);
	if (domain && *domain)
		return domain;
	return local ? local->domain : "WORKGROUP";
}

static net_host *domain_controller(net_host *hosts, int n, const char *domain)
{
	int i;
	for (i = 0; i < n; i++)
		if (hosts[i].is_domain && net_eq(hosts[i].domain, domain))
			return &hosts[i];
	return NULL;
}

static uint32_t server_type(net_host *hosts, int n, net_host *h)
{
	uint32_t type = SV_TYPE_WORKSTATION | SV_TYPE_SERVER | SV_TYPE_NT;
	if (h->is_domain)
		type |= domain_controller(hosts, n, h->domain) == h ? SV_TYPE_DOMAIN_CTRL | SV_TYPE_SERVER_NT
			: SV_TYPE_DOMAIN_MEMBER;
	return type;
}

uint32_t NetServerEnum(const WCHAR *server_name, uint32_t level, void **bufptr, uint32_t prefmaxlen,
	uint32_t *entries_read, uint32_t *total_entries, uint32_t server_type_filter, const WCHAR *domain_w,
	uint32_t resume_handle)
{
	net_host *hosts;
	int n, i, members = 0, count = 0;
	char *domain_arg, *at;
	const char *domain;
	size_t size = 0;
	SERVER_INFO_101 *out;
	uint32_t ret = NERR_Success;
	(void)server_name;
	(void)prefmaxlen;
	(void)resume_handle;
	*bufptr = NULL;
	*entries_read = *total_entries = 0;
	if (level != 101)
		return ERROR_INVALID_LEVEL;
	n = net_load(&hosts);
	domain_arg = narrow(domain_w);
	domain = domain_or_local(domain_arg, hosts, n);
	for (i = 0; i < n; i++) {
		if (!net_eq(hosts[i].domain, domain))
			continue;
		members++;
		if (server_type_filter == SV_TYPE_ALL || (server_type(hosts, n, &hosts[i]) & server_type_filter)) {
			count++;
			size += sizeof(SERVER_INFO_101) + (wide_len(hosts[i].name) + 1) * sizeof(WCHAR);
		}
	}
	if (members == 0)
		ret = ERROR_NO_BROWSER_SERVERS_FOUND;
	else if (count > 0 && !(out = buffer_alloc(size)))
		ret = ERROR_NOT_ENOUGH_MEMORY;
	else if (count > 0) {
		at = (char *)(out + count);
		for (i = 0, count = 0; i < n; i++) {
			uint32_t type = server_type(hosts, n, &hosts[i]);
			if (!net_eq(hosts[i].domain, domain) || !(server_type_filter == SV_TYPE_ALL || (type & server_type_filter)))
				continue;
			out[count].platform_id = PLATFORM_ID_NT;
			out[count].name = put_wide(&at, hosts[i].name);
			out[count].version_major = 5;
			out[count].version_minor = 1;
			out[count].type = type;
			out[count].comment = put_wide(&at, "");
			count++;
		}
		*bufptr = out;
		*entries_read = *total_entries = (uint32_t)count;
	}
	free(domain_arg);
	net_free(hosts, n);
	return ret;
}

int32_t NetShareEnum(const WCHAR *server_name, int32_t level, void **bufptr, uint32_t prefmaxlen,
	int32_t *entries_read, int32_t *total_entries, int32_t *resume_handle)
{
	net_host *hosts, *h;
	int n, i;
	char *server = narrow(server_name), *at;
	size_t size = 0;
	SHARE_INFO_0 *out;
	int32_t ret = NERR_Success;
	(void)prefmaxlen;
	*bufptr = NULL;
	*entries_read = *total_entries = 0;
	if (resume_handle)
		*resume_handle = 0;
	if (level != 0) {
		free(server);
		return ERROR_INVALID_LEVEL;
	}
	n = net_load(&hosts);
	h = net_find(hosts, n, server);
	if (!h)
		ret = ERROR_BAD_NETPATH;
	else if (h->nshares > 0) {
		for (i = 0; i < h->nshares; i++)
			size += sizeof(SHARE_INFO_0) + wide_len(h->shares[i].name) * sizeof(WCHAR);
		if (!(out = buffer_alloc(size)))
			ret = ERROR_NOT_ENOUGH_MEMORY;
		else {
			at = (char *)(out + h->nshares);
			for (i = 0; i < h->nshares; i++)
				out[i].netname = put_wide(&at, h->shares[i].name);
			*bufptr = out;
			*entries_read = *total_entries = h->nshares;
		}
	}
	free(server);
	net_free(hosts, n);
	return ret;
}

int32_t NetShareGetInfo(const WCHAR *server_name, const WCHAR *net_name, int32_t level, void **bufptr)
{
	net_host *hosts, *h;
	net_share *s = NULL;
	int n, i;
	char *server = narrow(server_name), *share = narrow(net_name), *at;
	SHARE_INFO_2 *out;
	int32_t ret = NERR_Success;
	*bufptr = NULL;
	if (level != 2) {
		free(server);
		free(share);
		return ERROR_INVALID_LEVEL;
	}
	n = net_load(&hosts);
	h = net_find(hosts, n, server);
	for (i = 0; h && i < h->nshares && !s; i++)
		if (net_eq(h->shares[i].name, share))
			s = &h->shares[i];
	if (!h)
		ret = ERROR_BAD_NETPATH;
	else if (!s)
		ret = NERR_NetNameNotFound;
	else if (!(out = buffer_alloc(sizeof(SHARE_INFO_2)
			+ (wide_len(s->name) + wide_len(s->remark) + wide_len(s->path)) * sizeof(WCHAR))))
		ret = ERROR_NOT_ENOUGH_MEMORY;
	else {
		at = (char *)(out + 1);
		out->netname = put_wide(&at, s->name);
		out->type = (uint32_t)s->type;
		out->remark = put_wide(&at, s->remark);
		out->permissions = 0; /* ignored under user-level security */
		out->max_uses = 0xffffffffu; /* unlimited */
		out->current_uses = 0;
		out->path = put_wide(&at, s->path);
		out->passwd = NULL;
		*bufptr = out;
	}
	free(server);
	free(share);
	net_free(hosts, n);
	return ret;
}

int32_t NetWkstaGetInfo(const WCHAR *server_name, int32_t level, void **bufptr)
{
	net_host *hosts, *h;
	int n;
	char *server = narrow(server_name), *at;
	WKSTA_INFO_100 *out;
	int32_t ret = NERR_Success;
	*bufptr = NULL;
	if (level != 100) {
		free(server);
		return ERROR_INVALID_LEVEL;
	}
	n = net_load(&hosts);
	h = net_find(hosts, n, server);
	if (!h)
		ret = ERROR_BAD_NETPATH;
	else if (!(out = buffer_alloc(sizeof(WKSTA_INFO_100) + (wide_len(h->name) + wide_len(h->domain)) * sizeof(WCHAR))))
		ret = ERROR_NOT_ENOUGH_MEMORY;
	else {
		at = (char *)(out + 1);
		out->platform_id = PLATFORM_ID_NT;
		out->computername = put_wide(&at, h->name);
		out->langroup = put_wide(&at, h->domain);
		out->ver_major = 5;
		out->ver_minor = 1;
		*bufptr = out;
	}
	free(server);
	net_free(hosts, n);
	return ret;
}

int32_t DsGetDcName(const char *computer_name, const char *domain_name, const void *domain_guid,
	const char *site_name, int32_t flags, void **dci)
{
	static const char site[] = "Default-First-Site-Name";
	net_host *hosts, *dc;
	int n = net_load(&hosts);
	const char *domain = domain_or_local(domain_name, hosts, n);
	DOMAIN_CONTROLLER_INFO *out;
	char *at;
	int32_t ret = NERR_Success;
	(void)computer_name;
	(void)domain_guid;
	(void)site_name;
	(void)flags;
	*dci = NULL;
	dc = domain_controller(hosts, n, domain);
	if (!dc)
		ret = ERROR_NO_SUCH_DOMAIN;
	else if (!(out = buffer_alloc(sizeof *out + strlen(dc->name) + (dc->ip ? strlen(dc->ip) : 0)
			+ 2 * strlen(dc->domain) + 2 * sizeof site + 8)))
		ret = ERROR_NOT_ENOUGH_MEMORY;
	else {
		memset(out, 0, sizeof *out);
		at = (char *)(out + 1);
		out->dc_name = at;
		at += strlen(strcat(strcpy(at, "\\\\"), dc->name)) + 1;
		out->dc_address = at;
		at += strlen(strcat(strcpy(at, "\\\\"), dc->ip ? dc->ip : "")) + 1;
		out->dc_address_type = 1; /* DS_INET_ADDRESS */
		out->domain_name = put_narrow(&at, dc->domain);
		out->dns_forest_name = put_narrow(&at, dc->domain);
		out->flags = 0x1 | 0x10 | 0x100; /* DS_PDC_FLAG | DS_DS_FLAG | DS_WRITABLE_FLAG */
		out->dc_site_name = put_narrow(&at, site);
		out->client_site_name = put_narrow(&at, site);
		*dci = out;
	}
	net_free(hosts, n);
	return ret;
}
