/* Stand-in for the Windows machines of a network: reads the host files of the plain stand-in
 * network for the native stand-ins (see network.h; the format is described at the top of
 * stubs/System.Management/Management.cs, and this follows the same local-machine rule). */
#define _GNU_SOURCE
#include "network.h"
#include <arpa/inet.h>
#include <ctype.h>
#include <dirent.h>
#include <dlfcn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>

int net_eq(const char *a, const char *b)
{
	return a && b && strcasecmp(a, b) == 0;
}

static char *trim(char *s)
{
	char *e;
	while (isspace((unsigned char)*s))
		s++;
	e = s + strlen(s);
	while (e > s && isspace((unsigned char)e[-1]))
		*--e = 0;
	return s;
}

/* COMPUTERNAME, else the machine (host) name; upper case. */
static void local_name(char *buf, size_t size)
{
	const char *env = getenv("COMPUTERNAME");
	char *p;
	if (env && *env)
		snprintf(buf, size, "%s", env);
	else if (gethostname(buf, size) != 0)
		buf[0] = 0;
	buf[size - 1] = 0;
	for (p = buf; *p; p++)
		*p = (char)toupper((unsigned char)*p);
}

static void folder(char *buf, size_t size)
{
	const char *env = getenv("IQ_NETWORK");
	Dl_info info;
	char *slash;
	if (env && *env) {
		snprintf(buf, size, "%s", env);
		return;
	}
	buf[0] = 0;
	if (dladdr((void *)folder, &info) && info.dli_fname)
		snprintf(buf, size, "%s", info.dli_fname);
	slash = strrchr(buf, '/');
	if (slash)
		snprintf(slash + 1, size - (size_t)(slash + 1 - buf), "network");
	else
		snprintf(buf, size, "network");
}

static int by_file(const void *a, const void *b)
{
	return strcasecmp(((const net_host *)a)->file, ((const net_host *)b)->file);
}

static void parse(net_host *h, const char *path)
{
	FILE *f = fopen(path, "r");
	char *line = NULL, *s, *eq, *key, *val;
	size_t cap = 0;
	int section = 1; /* 1 [host], 2 [share], 0 anything else */
	h->ping = 1;
	if (!f)
		return;
	while (getline(&line, &cap, f) >= 0) {
		s = trim(line);
		if (*s == 0 || *s == '#')
			continue;
		if (*s == '[' && s[strlen(s) - 1] == ']') {
			s[strlen(s) - 1] = 0;
			s = trim(s + 1);
			section = net_eq(s, "host") ? 1 : net_eq(s, "share") ? 2 : 0;
			if (section == 2) {
				h->shares = realloc(h->shares, (size_t)(h->nshares + 1) * sizeof(net_share));
				memset(&h->shares[h->nshares++], 0, sizeof(net_share));
			}
			continue;
		}
		eq = strchr(s, '=');
		if (!eq || eq == s || section == 0)
			continue;
		*eq = 0;
		key = trim(s);
		val = trim(eq + 1);
		if (section == 2) {
			net_share *sh = &h->shares[h->nshares - 1];
			if (net_eq(key, "name")) { free(sh->name); sh->name = strdup(val); }
			else if (net_eq(key, "path")) { free(sh->path); sh->path = strdup(val); }
			else if (net_eq(key, "remark")) { free(sh->remark); sh->remark = strdup(val); }
			else if (net_eq(key, "type")) sh->type = strtoul(val, NULL, 0);
		} else if (net_eq(key, "name")) { free(h->name); h->name = strdup(val); }
		else if (net_eq(key, "domain")) { free(h->domain); h->domain = strdup(val); }
		else if (net_eq(key, "ip")) { free(h->ip); h->ip = strdup(val); }
		else if (net_eq(key, "domaintype")) h->is_domain = net_eq(val, "domain");
		else if (net_eq(key, "ping")) h->ping = net_eq(val, "yes") || net_eq(val, "true") || strcmp(val, "1") == 0;
	}
	free(line);
	fclose(f);
}

int net_load(net_host **hosts)
{
	char dir[4096], path[8192], local[256];
	DIR *d;
	struct dirent *e;
	net_host *h = NULL;
	int n = 0, i, found = -1;
	size_t len;
	folder(dir, sizeof dir);
	d = opendir(dir);
	if (d) {
		while ((e = readdir(d)) != NULL) {
			len = strlen(e->d_name);
			if (len <= 5 || strcasecmp(e->d_name + len - 5, ".host") != 0)
				continue;
			h = realloc(h, (size_t)(n + 1) * sizeof(net_host));
			memset(&h[n], 0, sizeof(net_host));
			h[n].file = strndup(e->d_name, len - 5);
			snprintf(path, sizeof path, "%s/%s", dir, e->d_name);
			parse(&h[n++], path);
		}
		closedir(d);
	}
	if (n > 1)
		qsort(h, (size_t)n, sizeof(net_host), by_file);
	local_name(local, sizeof local);
	for (i = 0; i < n && found < 0; i++)
		if (net_eq(h[i].name ? h[i].name : h[i].file, local))
			found = i;
	for (i = 0; i < n && found < 0; i++)
		if (net_eq(h[i].file, "LOCALHOST"))
			found = i;
	if (found >= 0)
		h[found].is_local = 1;
	for (i = 0; i < n; i++) {
		if (!h[i].name)
			h[i].name = strdup(h[i].is_local && net_eq(h[i].file, "LOCALHOST") ? local : h[i].file);
		if (!h[i].domain)
			h[i].domain = strdup("WORKGROUP");
	}
	*hosts = h;
	return n;
}

void net_free(net_host *h, int n)
{
	int i, j;
	for (i = 0; i < n; i++) {
		for (j = 0; j < h[i].nshares; j++) {
			free(h[i].shares[j].name);
			free(h[i].shares[j].path);
			free(h[i].shares[j].remark);
		}
		free(h[i].shares);
		free(h[i].file);
		free(h[i].name);
		free(h[i].domain);
		free(h[i].ip);
	}
	free(h);
}

net_host *net_local(net_host *h, int n)
{
	int i;
	for (i = 0; i < n; i++)
		if (h[i].is_local)
			return &h[i];
	return NULL;
}

net_host *net_find(net_host *h, int n, const char *target)
{
	char t[256], local[256], machine[256], *s, *dot;
	struct in_addr a;
	int i, is_local;
	snprintf(t, sizeof t, "%s", target ? target : "");
	s = trim(t);
	while (*s == '\\' || *s == '/')
		s++;
	local_name(local, sizeof local);
	if (gethostname(machine, sizeof machine) != 0)
		machine[0] = 0;
	machine[sizeof machine - 1] = 0;
	/* Environment.MachineName (the host name) names the local machine as on Windows, even when
	 * COMPUTERNAME says otherwise. */
	is_local = *s == 0 || strcmp(s, ".") == 0 || net_eq(s, "localhost") || net_eq(s, local) || net_eq(s, machine);
	if (is_local)
		return net_local(h, n);
	for (i = 0; i < n; i++)
		if (net_eq(h[i].name, s) || (h[i].ip && strcmp(h[i].ip, s) == 0))
			return &h[i];
	dot = strchr(s, '.');
	if (dot && dot > s && inet_pton(AF_INET, s, &a) != 1) {
		*dot = 0;
		for (i = 0; i < n; i++)
			if (net_eq(h[i].name, s))
				return &h[i];
	}
	return NULL;
}
