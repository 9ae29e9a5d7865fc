/* Stand-in for the system's Simple MAPI mail client (mapi32.dll): MAPISendMail writes each mail
   as a text file into $MAPI_OUTBOX (default $HOME/Outbox) and reports success. */
#include <stdio.h>
#include <stdlib.h>
#include <stdint.h>
#include <time.h>
#include <unistd.h>
#include <sys/stat.h>

typedef unsigned int ULONG;
typedef unsigned int FLAGS;

typedef struct
{
	ULONG ulReserved;
	ULONG ulRecipClass;
	char* lpszName;
	char* lpszAddress;
	ULONG ulEIDSize;
	void* lpEntryID;
} MapiRecipDesc;

typedef struct
{
	ULONG ulReserved;
	FLAGS flFlags;
	ULONG nPosition;
	char* lpszPathName;
	char* lpszFileName;
	void* lpFileType;
} MapiFileDesc;

typedef struct
{
	ULONG ulReserved;
	char* lpszSubject;
	char* lpszNoteText;
	char* lpszMessageType;
	char* lpszDateReceived;
	char* lpszConversationID;
	FLAGS flFlags;
	MapiRecipDesc* lpOriginator;
	ULONG nRecipCount;
	MapiRecipDesc* lpRecips;
	ULONG nFileCount;
	MapiFileDesc* lpFiles;
} MapiMessage;

#define S(p) ((p) ? (p) : "")

ULONG MAPISendMail(uintptr_t lhSession, uintptr_t ulUIParam, MapiMessage* lpMessage, FLAGS flFlags, ULONG ulReserved)
{
	static const char* classes[] = { "From", "To", "Cc", "Bcc" };
	static int counter = 0;
	char dir[4096], path[4200];
	const char* outbox = getenv("MAPI_OUTBOX");
	FILE* f;
	ULONG i;

	if (outbox && *outbox)
		snprintf(dir, sizeof dir, "%s", outbox);
	else
		snprintf(dir, sizeof dir, "%s/Outbox", S(getenv("HOME")));
	mkdir(dir, 0777);
	snprintf(path, sizeof path, "%s/mail-%ld-%d-%d.txt", dir, (long)time(NULL), (int)getpid(), ++counter);
	f = fopen(path, "w");
	if (!f)
		return 2; /* MAPI_E_FAILURE */
	if (lpMessage)
	{
		for (i = 0; lpMessage->lpRecips && i < lpMessage->nRecipCount; ++i)
		{
			MapiRecipDesc* r = &lpMessage->lpRecips[i];
			fprintf(f, "%s: %s <%s>\n", r->ulRecipClass < 4 ? classes[r->ulRecipClass] : "?", S(r->lpszName), S(r->lpszAddress));
		}
		fprintf(f, "Subject: %s\n", S(lpMessage->lpszSubject));
		for (i = 0; lpMessage->lpFiles && i < lpMessage->nFileCount; ++i)
			fprintf(f, "Attachment: %s\n", S(lpMessage->lpFiles[i].lpszPathName));
		fprintf(f, "\n%s\n", S(lpMessage->lpszNoteText));
	}
	fclose(f);
	return 0; /* SUCCESS_SUCCESS */
}
