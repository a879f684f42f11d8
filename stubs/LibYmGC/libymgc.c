/* Stand-in for the native sync library LibYmGC.dll, which is not in the sources: the six
 * functions that ObroLor declares, keeping what they are given (the log folder, the refresh
 * token, the HTTP pause state). The log folder gets YmGC.log. */
#include <stdio.h>
#include <string.h>

static char log_dir[4096];
static char refresh_token[4096];
static int http_pause_state; /* 0 off, 1 running, 2 paused */

void InitHTTPPause(void) { http_pause_state = 1; }
void QuitHTTPPause(void) { http_pause_state = 0; }
void DoHTTPPause(void) { if (http_pause_state) http_pause_state = 2; }

void YMGC_InitLog(const char *dir)
{
    char path[4200];
    FILE *log;
    char *c;
    snprintf(log_dir, sizeof log_dir, "%s", dir);
    for (c = log_dir; *c; c++) if (*c == '\\') *c = '/';
    snprintf(path, sizeof path, "%s/YmGC.log", log_dir);
    log = fopen(path, "a");
    if (log) { fputs("log started\n", log); fclose(log); }
}

void SetRefreshTokenDirect(const char *token) { snprintf(refresh_token, sizeof refresh_token, "%s", token ? token : ""); }

/* 0 when a refresh token is kept, else 5 (authentication failed); the account name is left empty. */
int TestRefreshTokenDirect(unsigned char *accountName)
{
    if (accountName) accountName[0] = 0;
    return refresh_token[0] ? 0 : 5;
}
