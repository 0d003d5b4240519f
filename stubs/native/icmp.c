/* Stand-in for icmp.dll (Windows ICMP echo API): IcmpCreateFile, IcmpSendEcho, IcmpCloseHandle as
 * 013_solvoDor/src/ICMP.cs declares and calls them (IcmpSendEcho2 of iphlpapi.dll is declared but
 * never called, so it is not here). Sends a real ICMP echo over a raw socket (needs root), only to
 * 127.0.0.0/8: any other address is reported unreachable without sending. A stand-in host whose
 * host file says ping=no does not answer: the call waits out the timeout. The reply is written
 * as ICMP_ECHO_REPLY is declared there (Pack=1: 36 bytes on 64-bit), its data after it; the
 * error code goes to errno, which Mono returns as Marshal.GetLastWin32Error(). */
#define _GNU_SOURCE
#include "network.h"
#include <arpa/inet.h>
#include <errno.h>
#include <netinet/in.h>
#include <poll.h>
#include <stdint.h>
#include <string.h>
#include <sys/socket.h>
#include <time.h>
#include <unistd.h>

#define IP_SUCCESS 0
#define IP_DEST_HOST_UNREACHABLE 11003
#define IP_REQ_TIMED_OUT 11010
#define IP_GENERAL_FAILURE 11050
#define ERROR_INVALID_HANDLE 6
#define ERROR_INSUFFICIENT_BUFFER 122

typedef struct __attribute__((packed)) {
	uint8_t ttl, tos, flags, options_size;
	void *options_data;
} IP_OPTION_INFORMATION;

typedef struct __attribute__((packed)) {
	uint32_t address, status, round_trip_time;
	uint16_t data_size, reserved;
	void *data;
	IP_OPTION_INFORMATION options;
} ICMP_ECHO_REPLY;

static int icmp_handle; /* the one handle; each echo opens its own socket */
static unsigned short next_seq;

void *IcmpCreateFile(void)
{
	return &icmp_handle;
}

int IcmpCloseHandle(void *handle)
{
	if (handle != &icmp_handle) {
		errno = ERROR_INVALID_HANDLE;
		return 0;
	}
	return 1;
}

static uint16_t checksum(const uint8_t *p, size_t n)
{
	uint32_t sum = 0;
	for (; n > 1; p += 2, n -= 2)
		sum += (uint32_t)(p[0] << 8 | p[1]);
	if (n)
		sum += (uint32_t)(p[0] << 8);
	while (sum >> 16)
		sum = (sum & 0xffff) + (sum >> 16);
	return htons((uint16_t)~sum);
}

static long long now_ms(void)
{
	struct timespec ts;
	clock_gettime(CLOCK_MONOTONIC, &ts);
	return (long long)ts.tv_sec * 1000 + ts.tv_nsec / 1000000;
}

static int is_silent(uint32_t addr)
{
	char text[INET_ADDRSTRLEN];
	net_host *hosts, *h;
	int n = net_load(&hosts), silent;
	inet_ntop(AF_INET, &addr, text, sizeof text);
	h = net_find(hosts, n, text);
	silent = h && h->ip && strcmp(h->ip, text) == 0 && !h->ping;
	net_free(hosts, n);
	return silent;
}

/* ip_addr is in network byte order (the address bytes as they stand in memory). */
uint32_t IcmpSendEcho(void *handle, uint32_t ip_addr, const void *request, uint16_t request_size,
	const void *options, void *reply_buffer, uint32_t reply_size, int32_t timeout)
{
	uint8_t packet[8 + 65535], in[65536 + 60];
	ICMP_ECHO_REPLY *reply = reply_buffer;
	struct sockaddr_in to;
	struct pollfd pfd;
	long long start = now_ms(), left;
	uint16_t id = (uint16_t)getpid(), seq = __sync_add_and_fetch(&next_seq, 1);
	int fd, err = IP_REQ_TIMED_OUT;
	(void)options;
	if (handle != &icmp_handle) {
		errno = ERROR_INVALID_HANDLE;
		return 0;
	}
	if (!reply || reply_size < sizeof(ICMP_ECHO_REPLY) + 8) {
		errno = ERROR_INSUFFICIENT_BUFFER;
		return 0;
	}
	if (((const uint8_t *)&ip_addr)[0] != 127) {
		errno = IP_DEST_HOST_UNREACHABLE;
		return 0;
	}
	if (timeout < 0)
		timeout = 0;
	if (is_silent(ip_addr)) {
		struct timespec ts = { timeout / 1000, (long)(timeout % 1000) * 1000000L };
		nanosleep(&ts, NULL);
		errno = IP_REQ_TIMED_OUT;
		return 0;
	}
	fd = socket(AF_INET, SOCK_RAW, IPPROTO_ICMP);
	if (fd < 0) {
		errno = IP_GENERAL_FAILURE;
		return 0;
	}
	memset(packet, 0, 8);
	packet[0] = 8; /* echo request */
	memcpy(packet + 4, &id, 2);
	memcpy(packet + 6, &seq, 2);
	if (request && request_size)
		memcpy(packet + 8, request, request_size);
	{
		uint16_t sum = checksum(packet, 8u + request_size);
		memcpy(packet + 2, &sum, 2);
	}
	memset(&to, 0, sizeof to);
	to.sin_family = AF_INET;
	to.sin_addr.s_addr = ip_addr;
	if (sendto(fd, packet, 8u + request_size, 0, (struct sockaddr *)&to, sizeof to) < 0) {
		close(fd);
		errno = IP_GENERAL_FAILURE;
		return 0;
	}
	pfd.fd = fd;
	pfd.events = POLLIN;
	while ((left = start + timeout - now_ms()) >= 0 && poll(&pfd, 1, (int)left) > 0) {
		struct sockaddr_in from;
		socklen_t from_len = sizeof from;
		ssize_t got = recvfrom(fd, in, sizeof in, 0, (struct sockaddr *)&from, &from_len);
		size_t ihl, room, data;
		if (got < 20)
			continue;
		ihl = (size_t)(in[0] & 0x0f) * 4;
		if ((size_t)got < ihl + 8 || in[ihl] != 0 /* echo reply */ || from.sin_addr.s_addr != ip_addr
			|| memcmp(in + ihl + 4, &id, 2) != 0 || memcmp(in + ihl + 6, &seq, 2) != 0)
			continue;
		data = (size_t)got - ihl - 8;
		room = reply_size - sizeof(ICMP_ECHO_REPLY);
		if (data > room)
			data = room;
		memset(reply, 0, sizeof *reply);
		reply->address = from.sin_addr.s_addr;
		reply->status = IP_SUCCESS;
		reply->round_trip_time = (uint32_t)(now_ms() - start);
		reply->data_size = (uint16_t)data;
		reply->data = (uint8_t *)reply_buffer + sizeof(ICMP_ECHO_REPLY);
		memcpy(reply->data, in + ihl + 8, data);
		reply->options.ttl = in[8];
		reply->options.tos = in[1];
		reply->options.flags = (uint8_t)(in[6] >> 5);
		close(fd);
		return 1;
	}
	close(fd);
	errno = err;
	return 0;
}
