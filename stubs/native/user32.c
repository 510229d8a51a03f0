/* Stand-in for the two user32.dll calls IMTalk makes for window drop shadows, SetClassLong and
 * GetClassLong, written from IMTalk's callers. Mono's windows have no class style to change, so this keeps
 * the value per window handle and index: GetClassLong returns what SetClassLong stored (0 at first), and
 * SetClassLong returns the value it replaced. */
#include <stdint.h>
#include <stdlib.h>

struct entry { intptr_t hwnd; int index; int value; };
static struct entry *entries;
static size_t count;

static struct entry *find(intptr_t hwnd, int index, int add)
{
    for (size_t i = 0; i < count; i++)
        if (entries[i].hwnd == hwnd && entries[i].index == index)
            return &entries[i];
    if (!add)
        return NULL;
    entries = realloc(entries, (count + 1) * sizeof *entries);
    entries[count] = (struct entry){ hwnd, index, 0 };
    return &entries[count++];
}

int GetClassLong(intptr_t hwnd, int index)
{
    struct entry *e = find(hwnd, index, 0);
    return e ? e->value : 0;
}

int SetClassLong(intptr_t hwnd, int index, int value)
{
    struct entry *e = find(hwnd, index, 1);
    int old = e->value;
    e->value = value;
    return old;
}
