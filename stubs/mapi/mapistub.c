/* Stands in for the mail program behind Simple MAPI (mapi32.dll) on Linux, mapped in by
   SysCompare.exe.config: MAPISendMail writes each message it gets (recipients, subject,
   attachment paths, body) to a new file in $MAIL_OUTBOX (default /tmp/outbox). */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

/* The Windows MAPI structs; ULONG is 32 bits there. */
typedef struct { uint32_t reserved, recipClass; char *name, *address; uint32_t entryIdSize; void *entryId; } MapiRecipDesc;
typedef struct { uint32_t reserved, flags, position; char *path, *fileName; void *fileType; } MapiFileDesc;
typedef struct {
	uint32_t reserved; char *subject, *noteText, *messageType, *dateReceived, *conversationId;
	uint32_t flags; MapiRecipDesc *originator; uint32_t recipCount; MapiRecipDesc *recips;
	uint32_t fileCount; MapiFileDesc *files;
} MapiMessage;

static const char *text(const char *s) { return s ? s : ""; }

uint32_t MAPISendMail(uintptr_t session, uintptr_t uiParam, MapiMessage *msg, uint32_t flags, uint32_t reserved)
{
	static const char *kind[] = { "From", "To", "Cc", "Bcc" };
	static unsigned count;
	const char *dir = getenv("MAIL_OUTBOX");
	char path[4096];
	uint32_t i;
	FILE *f;
	if (!dir || !*dir)
		dir = "/tmp/outbox";
	mkdir(dir, 0777);
	snprintf(path, sizeof path, "%s/mail-%ld-%d-%u.txt", dir, (long)time(NULL), (int)getpid(), count++);
	if (!(f = fopen(path, "w")))
		return 2; /* MAPI_E_FAILURE */
	for (i = 0; i < msg->recipCount; i++)
		fprintf(f, "%s: %s %s\n", kind[msg->recips[i].recipClass & 3], text(msg->recips[i].name), text(msg->recips[i].address));
	fprintf(f, "Subject: %s\n", text(msg->subject));
	for (i = 0; i < msg->fileCount; i++)
		fprintf(f, "Attachment: %s\n", text(msg->files[i].path));
	fprintf(f, "\n%s\n", text(msg->noteText));
	fclose(f);
	return 0; /* SUCCESS_SUCCESS */
}
