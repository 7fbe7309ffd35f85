/*
 * Stand-in for the window-message functions of the Windows User32 library (SendMessage in its int
 * and COPYDATASTRUCT forms, PostMessage, FindWindow), which DaldeVex.Messager calls through
 * DllImport("User32.dll"). Mono looks for it as libUser32.so beside the program. No window of
 * another program exists here: each call appends one line to the record file user32.rec in the
 * current folder (the function, handle, message, wParam, and lParam or, for WM_COPYDATA, the
 * payload in hex). FindWindow answers 0, the others answer 0.
 */
#include <stdint.h>
#include <stdio.h>

#define WM_COPYDATA 0x4A

typedef struct
{
    intptr_t dwData;
    int cbData;
    unsigned char *lpData;
} COPYDATASTRUCT;

static FILE *openRecord(void)
{
    return fopen("user32.rec", "a");
}

static void record(const char *func, int hWnd, int msg, int wParam, intptr_t lParam)
{
    FILE *fp = openRecord();
    if (fp == NULL)
    {
        return;
    }
    fprintf(fp, "%s hwnd=%d msg=0x%X wParam=%d", func, hWnd, msg, wParam);
    if (msg == WM_COPYDATA && lParam != 0)
    {
        COPYDATASTRUCT *cds = (COPYDATASTRUCT *)lParam;
        fprintf(fp, " data=");
        for (int i = 0; i < cds->cbData; i++)
        {
            fprintf(fp, i == 0 ? "%02X" : " %02X", cds->lpData[i]);
        }
    }
    else
    {
        fprintf(fp, " lParam=%ld", (long)lParam);
    }
    fprintf(fp, "\n");
    fclose(fp);
}

int SendMessage(int hWnd, int msg, int wParam, intptr_t lParam)
{
    record("SendMessage", hWnd, msg, wParam, lParam);
    return 0;
}

int PostMessage(int hWnd, int msg, int wParam, intptr_t lParam)
{
    record("PostMessage", hWnd, msg, wParam, lParam);
    return 0;
}

int FindWindow(const char *className, const char *windowName)
{
    FILE *fp = openRecord();
    if (fp != NULL)
    {
        fprintf(fp, "FindWindow class=%s name=%s\n", className ? className : "", windowName ? windowName : "");
        fclose(fp);
    }
    return 0;
}
