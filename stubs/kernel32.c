/* Stand-in for Windows' kernel32.dll, for Linux: GetShortPathName only.
 * This file system has no 8.3 names, so the short form of a path is the path itself,
 * as Windows answers for a path that has none. Strings are UTF-16, as LPTStr marshals them. */
#include <stdint.h>

int GetShortPathName(const uint16_t *path, uint16_t *shortPath, int shortPathLength)
{
    int length = 0;
    int i;

    while (path[length] != 0)
        length++;

    /* Too small a buffer: return the size needed, its terminator included. */
    if (shortPath == 0 || shortPathLength <= length)
        return length + 1;

    for (i = 0; i <= length; i++)
        shortPath[i] = path[i];

    return length;
}
