/*
 * Stand-in for the printer: the few winspool.drv functions that RawPrinterHelper imports, built
 * as libwinspool.Drv.so for Mono. It is no spooler: the printer name is a file path, OpenPrinterA
 * opens it for appending (and fails when it cannot) and WritePrinter appends the raw bytes.
 */
#include <stdio.h>

int OpenPrinterA(const char *name, FILE **printer, void *defaults)
{
    *printer = fopen(name, "ab");
    return *printer != NULL;
}

int StartDocPrinterA(FILE *printer, int level, void *docInfo) { return 1; }
int StartPagePrinter(FILE *printer) { return 1; }
int EndPagePrinter(FILE *printer) { return 1; }
int EndDocPrinter(FILE *printer) { return fflush(printer) == 0; }

int WritePrinter(FILE *printer, const void *bytes, int count, int *written)
{
    *written = (int)fwrite(bytes, 1, (size_t)count, printer);
    return *written == count;
}

int ClosePrinter(FILE *printer) { return fclose(printer) == 0; }
