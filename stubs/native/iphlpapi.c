/* Stand-in for Windows' iphlpapi.dll (GetIpForwardTable, CreateIpForwardEntry, DeleteIpForwardEntry), on the host folder's routes.txt. */
#include <arpa/inet.h>
#include <fcntl.h>
#include <sys/file.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

#define ERROR_ACCESS_DENIED 5
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_INVALID_PARAMETER 87
#define ERROR_NOT_FOUND 1168
#define ERROR_OBJECT_ALREADY_EXISTS 5010

/* MIB_IPFORWARDROW; addresses in network byte order. */
typedef struct
{
    uint32_t dest, mask, policy, next_hop, if_index, type, proto, age, next_hop_as, metric1, metric2, metric3, metric4, metric5;
} Row;

/* One line of routes.txt: destination mask next-hop interface-index metric protocol. */
typedef struct
{
    uint32_t dest, mask, next_hop, if_index, metric, proto;
} Route;

static void host_path(char *out, size_t size, const char *name)
{
    const char *dir = getenv("WINHOST_DIR");
    if (dir && *dir)
    {
        snprintf(out, size, "%s/%s", dir, name);
        return;
    }
    const char *tmp = getenv("TMPDIR");
    if (!tmp || !*tmp)
        tmp = getenv("TMP");
    if (!tmp || !*tmp)
        tmp = getenv("TEMP");
    if (!tmp || !*tmp)
        tmp = "/tmp";
    snprintf(out, size, "%s/winhost/%s", tmp, name);
}

/* Reads routes.txt into a new array (free it); lines that do not parse are skipped. */
static Route *load_routes(int *count)
{
    char path[4096], line[512], dest[64], mask[64], hop[64];
    Route *routes = NULL;
    Route r;
    int capacity = 0;
    host_path(path, sizeof path, "routes.txt");
    FILE *f = fopen(path, "r");
    *count = 0;
    while (f && fgets(line, sizeof line, f))
    {
        if (sscanf(line, "%63s %63s %63s %u %u %u", dest, mask, hop, &r.if_index, &r.metric, &r.proto) != 6
            || inet_pton(AF_INET, dest, &r.dest) != 1 || inet_pton(AF_INET, mask, &r.mask) != 1 || inet_pton(AF_INET, hop, &r.next_hop) != 1)
            continue;
        if (*count == capacity)
        {
            capacity = capacity ? capacity * 2 : 16;
            routes = realloc(routes, capacity * sizeof(Route));
        }
        routes[(*count)++] = r;
    }
    if (f)
        fclose(f);
    return routes;
}

/* Creates the host folder, then takes its lock file (the same one the managed stand-ins lock), so that
   changes made by several processes at once do not overwrite each other; close the result to release it. */
static int lock_host(void)
{
    char path[4096];
    host_path(path, sizeof path, "");
    for (char *p = path + 1; *p; p++)
    {
        if (*p == '/')
        {
            *p = 0;
            mkdir(path, 0777);
            *p = '/';
        }
    }
    host_path(path, sizeof path, "lock");
    int fd = open(path, O_RDWR | O_CREAT, 0666);
    if (fd >= 0)
        flock(fd, LOCK_EX);
    return fd;
}

static int save_routes(const Route *routes, int count)
{
    char path[4096], temp[4200], a[INET_ADDRSTRLEN], b[INET_ADDRSTRLEN], c[INET_ADDRSTRLEN];
    host_path(path, sizeof path, "routes.txt");
    snprintf(temp, sizeof temp, "%s.%d.tmp", path, (int)getpid());
    FILE *f = fopen(temp, "w");
    if (!f)
        return ERROR_ACCESS_DENIED;
    for (int i = 0; i < count; i++)
    {
        inet_ntop(AF_INET, &routes[i].dest, a, sizeof a);
        inet_ntop(AF_INET, &routes[i].mask, b, sizeof b);
        inet_ntop(AF_INET, &routes[i].next_hop, c, sizeof c);
        fprintf(f, "%s %s %s %u %u %u\n", a, b, c, routes[i].if_index, routes[i].metric, routes[i].proto);
    }
    fclose(f);
    return rename(temp, path) == 0 ? 0 : ERROR_ACCESS_DENIED;
}

static int same_route(const Route *r, const Row *row)
{
    return r->dest == row->dest && r->mask == row->mask && r->next_hop == row->next_hop && r->if_index == row->if_index;
}

static int compare_rows(const void *x, const void *y)
{
    const Row *a = x, *b = y;
    uint32_t ka[] = { ntohl(a->dest), ntohl(a->mask), ntohl(a->next_hop), a->if_index, a->metric1 };
    uint32_t kb[] = { ntohl(b->dest), ntohl(b->mask), ntohl(b->next_hop), b->if_index, b->metric1 };
    for (int i = 0; i < 5; i++)
    {
        if (ka[i] != kb[i])
            return ka[i] < kb[i] ? -1 : 1;
    }
    return 0;
}

/* The table is a uint32 row count followed by the rows. A route is direct (type 3) when its next hop is
   the interface's own address, known as the next hop of one of that interface's on-link (protocol 2) routes. */
uint32_t GetIpForwardTable(void *table, int *size, int order)
{
    int count;
    if (!size)
        return ERROR_INVALID_PARAMETER;
    Route *routes = load_routes(&count);
    int needed = (int)(sizeof(uint32_t) + count * sizeof(Row));
    if (!table || *size < needed)
    {
        *size = needed;
        free(routes);
        return ERROR_INSUFFICIENT_BUFFER;
    }
    Row *rows = (Row *)((char *)table + sizeof(uint32_t));
    *(uint32_t *)table = (uint32_t)count;
    for (int i = 0; i < count; i++)
    {
        Row row = { 0 };
        row.dest = routes[i].dest;
        row.mask = routes[i].mask;
        row.next_hop = routes[i].next_hop;
        row.if_index = routes[i].if_index;
        row.type = 4;
        for (int j = 0; j < count; j++)
        {
            if (routes[j].proto == 2 && routes[j].if_index == row.if_index && routes[j].next_hop == row.next_hop)
                row.type = 3;
        }
        row.proto = routes[i].proto;
        row.metric1 = routes[i].metric;
        row.metric2 = row.metric3 = row.metric4 = row.metric5 = 0xFFFFFFFF;
        memcpy(&rows[i], &row, sizeof row);
    }
    if (order)
        qsort(rows, count, sizeof(Row), compare_rows);
    *size = needed;
    free(routes);
    return 0;
}

/* Appends the route (destination, mask, next hop, interface, metric 1, protocol) to routes.txt. */
uint32_t CreateIpForwardEntry(const Row *row)
{
    int count;
    if (!row)
        return ERROR_INVALID_PARAMETER;
    int lock = lock_host();
    Route *routes = load_routes(&count);
    for (int i = 0; i < count; i++)
    {
        if (same_route(&routes[i], row))
        {
            free(routes);
            close(lock);
            return ERROR_OBJECT_ALREADY_EXISTS;
        }
    }
    routes = realloc(routes, (count + 1) * sizeof(Route));
    Route added = { row->dest, row->mask, row->next_hop, row->if_index, row->metric1, row->proto };
    routes[count++] = added;
    uint32_t result = save_routes(routes, count);
    free(routes);
    close(lock);
    return result;
}

/* Removes the routes with the row's destination, mask, next hop and interface from routes.txt. */
uint32_t DeleteIpForwardEntry(const Row *row)
{
    int count, kept = 0;
    if (!row)
        return ERROR_INVALID_PARAMETER;
    int lock = lock_host();
    Route *routes = load_routes(&count);
    for (int i = 0; i < count; i++)
    {
        if (!same_route(&routes[i], row))
            routes[kept++] = routes[i];
    }
    uint32_t result = kept == count ? ERROR_NOT_FOUND : save_routes(routes, kept);
    free(routes);
    close(lock);
    return result;
}
