/*
 * Stand-in for the mailslot calls of kernel32.dll that SelleZo.Utils' MailslotServer imports
 * (SelleZo.Utils MailslotServer.cs): CreateMailslot, GetMailslotInfo, CreateFile on \\.\mailslot\NAME,
 * ReadFile, WriteFile and CloseHandle. Mono has no mailslots, so here a mailslot is a Unix datagram
 * socket in the abstract namespace, named after the mailslot (case-insensitive, as on Windows):
 * any process on this machine that opens \\.\mailslot\NAME with CreateFile writes whole messages
 * to it, and the one handle made by CreateMailslot reads them in order.
 * Built by SelleZo.Utils/SelleZo.Utils.csproj with gcc into bin/libkernel32.so;
 * SelleZo.Utils.dll.config maps kernel32.dll to it. Strings arrive as UTF-8 (Mono marshals
 * CharSet.Auto so); errors are left in errno as Win32 error codes, where Mono's SetLastError reads
 * them.
 */
#include <ctype.h>
#include <errno.h>
#include <poll.h>
#include <stddef.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/socket.h>
#include <sys/un.h>
#include <unistd.h>

#define INVALID_HANDLE_VALUE ((void *)-1)
#define MAILSLOT_NO_MESSAGE 0xFFFFFFFFu
#define MAILSLOT_WAIT_FOREVER 0xFFFFFFFFu
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_HANDLE 6
#define ERROR_NOT_SUPPORTED 50
#define ERROR_INVALID_NAME 123
#define ERROR_SEM_TIMEOUT 121
#define ERROR_ALREADY_EXISTS 183
#define ERROR_GEN_FAILURE 31

struct message
{
	struct message *next;
	size_t size;
	unsigned char data[];
};

/* A mailslot (server, readable) or a client handle on one (writable). */
struct handle
{
	int fd;
	int server;
	int timeout; /* ms, -1 waits forever */
	unsigned maxSize;
	struct message *first, *last; /* messages taken off the socket by GetMailslotInfo */
	unsigned count;
};

/* Fills addr with the socket name of \\.\mailslot\NAME; 0 if the path names no local mailslot. */
static socklen_t slot_address(const char *path, struct sockaddr_un *addr)
{
	static const char prefix[] = "\\\\.\\mailslot\\";
	size_t n = sizeof(prefix) - 1, i, len;

	if (path == NULL || strncasecmp(path, prefix, n) != 0 || path[n] == 0)
		return 0;
	len = strlen(path + n);
	if (len + 10 > sizeof(addr->sun_path))
		return 0;
	memset(addr, 0, sizeof(*addr));
	addr->sun_family = AF_UNIX;
	memcpy(addr->sun_path + 1, "mailslot\\", 9);
	for (i = 0; i < len; i++)
		addr->sun_path[10 + i] = tolower((unsigned char)path[n + i]);
	return offsetof(struct sockaddr_un, sun_path) + 10 + len;
}

static void *new_handle(int fd, int server)
{
	struct handle *h = calloc(1, sizeof(*h));
	h->fd = fd;
	h->server = server;
	return h;
}

void *CreateMailslot(const char *lpName, unsigned nMaxMessageSize, int lReadTimeout, void *lpSecurityAttributes)
{
	struct sockaddr_un addr;
	socklen_t len = slot_address(lpName, &addr);
	struct handle *h;
	int fd;

	if (len == 0)
	{
		errno = ERROR_INVALID_NAME;
		return INVALID_HANDLE_VALUE;
	}
	fd = socket(AF_UNIX, SOCK_DGRAM | SOCK_CLOEXEC, 0);
	if (fd < 0 || bind(fd, (struct sockaddr *)&addr, len) != 0)
	{
		int e = errno;
		if (fd >= 0)
			close(fd);
		errno = e == EADDRINUSE ? ERROR_ALREADY_EXISTS : ERROR_GEN_FAILURE;
		return INVALID_HANDLE_VALUE;
	}
	h = new_handle(fd, 1);
	h->timeout = (unsigned)lReadTimeout == MAILSLOT_WAIT_FOREVER ? -1 : lReadTimeout;
	h->maxSize = nMaxMessageSize;
	return h;
}

void *CreateFile(const char *lpFileName, unsigned dwDesiredAccess, unsigned dwShareMode, void *lpSecurityAttributes,
	unsigned dwCreationDisposition, unsigned dwFlagsAndAttributes, void *hTemplateFile)
{
	struct sockaddr_un addr;
	socklen_t len = slot_address(lpFileName, &addr);
	int fd;

	if (len == 0)
	{
		errno = ERROR_NOT_SUPPORTED;
		return INVALID_HANDLE_VALUE;
	}
	fd = socket(AF_UNIX, SOCK_DGRAM | SOCK_CLOEXEC, 0);
	if (fd < 0 || connect(fd, (struct sockaddr *)&addr, len) != 0)
	{
		if (fd >= 0)
			close(fd);
		errno = ERROR_FILE_NOT_FOUND;
		return INVALID_HANDLE_VALUE;
	}
	return new_handle(fd, 0);
}

/* Takes every message waiting on the socket into the handle's queue, so they can be counted. */
static void take_waiting(struct handle *h)
{
	for (;;)
	{
		ssize_t size = recv(h->fd, NULL, 0, MSG_PEEK | MSG_TRUNC | MSG_DONTWAIT);
		struct message *m;
		if (size < 0)
			return;
		m = malloc(sizeof(*m) + size);
		m->next = NULL;
		m->size = recv(h->fd, m->data, size, MSG_DONTWAIT);
		if (h->last)
			h->last->next = m;
		else
			h->first = m;
		h->last = m;
		h->count++;
	}
}

int GetMailslotInfo(struct handle *h, unsigned *lpMaxMessageSize, unsigned *lpNextSize, unsigned *lpMessageCount,
	int *lpReadTimeout)
{
	if (h == NULL || h == INVALID_HANDLE_VALUE || !h->server)
	{
		errno = ERROR_INVALID_HANDLE;
		return 0;
	}
	take_waiting(h);
	if (lpMaxMessageSize)
		*lpMaxMessageSize = h->maxSize;
	if (lpNextSize)
		*lpNextSize = h->first ? (unsigned)h->first->size : MAILSLOT_NO_MESSAGE;
	if (lpMessageCount)
		*lpMessageCount = h->count;
	if (lpReadTimeout)
		*lpReadTimeout = h->timeout;
	return 1;
}

/* Reads the next message, waiting up to the mailslot's read timeout; a longer message is cut. */
int ReadFile(struct handle *h, unsigned char *lpBuffer, unsigned nNumberOfBytesToRead, unsigned *lpNumberOfBytesRead,
	void *lpOverlapped)
{
	struct pollfd p;
	ssize_t n;

	*lpNumberOfBytesRead = 0;
	if (h == NULL || h == INVALID_HANDLE_VALUE || !h->server)
	{
		errno = ERROR_INVALID_HANDLE;
		return 0;
	}
	if (h->first)
	{
		struct message *m = h->first;
		n = m->size < nNumberOfBytesToRead ? m->size : nNumberOfBytesToRead;
		memcpy(lpBuffer, m->data, n);
		if ((h->first = m->next) == NULL)
			h->last = NULL;
		h->count--;
		free(m);
		*lpNumberOfBytesRead = n;
		return 1;
	}
	p.fd = h->fd;
	p.events = POLLIN;
	if (poll(&p, 1, h->timeout) <= 0 || (n = recv(h->fd, lpBuffer, nNumberOfBytesToRead, MSG_DONTWAIT)) < 0)
	{
		errno = ERROR_SEM_TIMEOUT;
		return 0;
	}
	*lpNumberOfBytesRead = n;
	return 1;
}

/* Sends the buffer as one message to the mailslot the handle was opened on. */
int WriteFile(struct handle *h, const unsigned char *lpBuffer, unsigned nNumberOfBytesToWrite,
	unsigned *lpNumberOfBytesWritten, void *lpOverlapped)
{
	ssize_t n;

	*lpNumberOfBytesWritten = 0;
	if (h == NULL || h == INVALID_HANDLE_VALUE || h->server)
	{
		errno = ERROR_INVALID_HANDLE;
		return 0;
	}
	n = send(h->fd, lpBuffer, nNumberOfBytesToWrite, 0);
	if (n < 0)
	{
		errno = ERROR_FILE_NOT_FOUND;
		return 0;
	}
	*lpNumberOfBytesWritten = n;
	return 1;
}

int CloseHandle(struct handle *h)
{
	if (h == NULL || h == INVALID_HANDLE_VALUE)
	{
		errno = ERROR_INVALID_HANDLE;
		return 0;
	}
	while (h->first)
	{
		struct message *m = h->first;
		h->first = m->next;
		free(m);
	}
	close(h->fd);
	free(h);
	return 1;
}
