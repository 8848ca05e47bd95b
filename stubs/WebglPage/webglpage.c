/* Stand-in for the browser page's script that Jalnolin.WebglPlugin imports from "__Internal" in a WebGL build.
   The page is a folder (set by webglpage_open): its file "url" holds the page's address, whose query gives the
   URI parameters, and a file named after an element id holds that element's text. Files are read at each call.
   Returned strings are malloc'ed: .NET frees them. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static char folder[4096];

void webglpage_open(const char *path)
{
    snprintf(folder, sizeof folder, "%s", path);
}

static char *read_file(const char *name)
{
    char path[4352];
    snprintf(path, sizeof path, "%s/%s", folder, name);
    FILE *file = fopen(path, "rb");
    if (!file)
        return NULL;
    fseek(file, 0, SEEK_END);
    long size = ftell(file);
    rewind(file);
    char *text = malloc(size + 1);
    text[fread(text, 1, size, file)] = 0;
    fclose(file);
    return text;
}

/* The element's text, or "" when the page has no such element. */
char *GetTextFromParentDocumentElement(const char *elementId)
{
    char *text = read_file(elementId);
    return text ? text : strdup("");
}

/* The first line of the url file, or "" when there is none. */
static char *page_url(void)
{
    char *url = read_file("url");
    if (!url)
        return strdup("");
    url[strcspn(url, "\r\n")] = 0;
    return url;
}

/* The value of name=value in the address's query (as written, not decoded), or NULL when absent. */
char *GetParameterFromUri(const char *paramName)
{
    char *url = page_url(), *value = NULL;
    char *query = strchr(url, '?');
    size_t length = strlen(paramName);
    if (query)
    {
        query[strcspn(query, "#")] = 0;
        for (char *pair = strtok(query + 1, "&"); pair && !value; pair = strtok(NULL, "&"))
            if (strncmp(pair, paramName, length) == 0 && pair[length] == '=')
                value = strdup(pair + length + 1);
    }
    free(url);
    return value;
}
