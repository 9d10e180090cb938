/*
 * Stand-in for the FTDI D2XX driver library (ftd2xx.dll / libftd2xx.so), for machines without the
 * driver or the devices. Built with gcc into libftd2xx.so, which Mono loads for "ftd2xx.dll"
 * through LD_LIBRARY_PATH.
 *
 * The devices come from the text file named by FTD2XX_STUB_DEVICES, one device a line:
 *     serial|description|type|COM number|path of the device's serial line
 * (type is the D2XX FT_DEVICE number, 5 for an FT232R; an empty COM number means none). Reads and
 * writes of an open device go to its serial line, where the stand-in sensor (stubs/device)
 * answers. Programming the EEPROM rewrites the device's line in the file, so the new description
 * is what the next listing reports. The setting calls answer success.
 *
 * Preloaded (LD_PRELOAD), the same library also answers the modem-line ioctls (TIOCMGET, TIOCMSET,
 * TIOCMBIS, TIOCMBIC) on a pseudo-terminal as a line with no signals set: Mono's SerialPort asks
 * for them and a pseudo-terminal refuses them.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <fcntl.h>
#include <poll.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/ioctl.h>
#include <sys/stat.h>
#include <sys/sysmacros.h>
#include <termios.h>
#include <time.h>
#include <unistd.h>

typedef uint32_t FT_STATUS;
enum { FT_OK = 0, FT_INVALID_HANDLE = 1, FT_DEVICE_NOT_FOUND = 2, FT_DEVICE_NOT_OPENED = 3, FT_IO_ERROR = 4,
       FT_INVALID_PARAMETER = 6, FT_EEPROM_WRITE_FAILED = 12 };
enum { FT_OPEN_BY_SERIAL_NUMBER = 1, FT_OPEN_BY_LOCATION = 4 };
enum { FT_FLAGS_OPENED = 1 };

#define MAX_DEVICES 32
#define DEVICE_ID 0x04036001u

typedef struct {
    char serial[16];
    char description[64];
    uint32_t type;
    int com;
    char path[256];
} device;

typedef struct {
    char serial[16];
    int fd;
    uint32_t read_timeout;
    uint8_t latency;
} handle;

/* The start of FT_PROGRAM_DATA, as far as the strings the stand-in keeps. */
typedef struct {
    uint32_t Signature1, Signature2, Version;
    uint16_t VendorId, ProductId;
    char *Manufacturer, *ManufacturerId, *Description, *SerialNumber;
} program_data;

/* FT_EEPROM_HEADER */
typedef struct {
    uint32_t deviceType;
    uint16_t VendorId, ProductId;
    uint8_t SerNumEnable;
    uint16_t MaxPower;
    uint8_t SelfPowered, RemoteWakeup, PullDownEnable;
} eeprom_header;

static device devices[MAX_DEVICES];
static int device_count;
static handle *handles[MAX_DEVICES];

static const char *devices_file(void) { return getenv("FTD2XX_STUB_DEVICES"); }

static void copy_field(char *to, size_t size, const char *from) {
    snprintf(to, size, "%s", from ? from : "");
}

static void load_devices(void) {
    device_count = 0;
    const char *name = devices_file();
    FILE *f = name ? fopen(name, "r") : NULL;
    if (!f) return;
    char line[512];
    while (device_count < MAX_DEVICES && fgets(line, sizeof line, f)) {
        line[strcspn(line, "\r\n")] = 0;
        if (!line[0] || line[0] == '#') continue;
        char *fields[5] = {0};
        char *p = line;
        for (int i = 0; i < 5 && p; i++) {
            fields[i] = p;
            p = strchr(p, '|');
            if (p) *p++ = 0;
        }
        device *d = &devices[device_count++];
        copy_field(d->serial, sizeof d->serial, fields[0]);
        copy_field(d->description, sizeof d->description, fields[1]);
        d->type = fields[2] && *fields[2] ? (uint32_t)strtoul(fields[2], NULL, 0) : 5;
        d->com = fields[3] && *fields[3] ? atoi(fields[3]) : -1;
        copy_field(d->path, sizeof d->path, fields[4]);
    }
    fclose(f);
}

static int save_devices(void) {
    const char *name = devices_file();
    FILE *f = name ? fopen(name, "w") : NULL;
    if (!f) return 0;
    for (int i = 0; i < device_count; i++) {
        device *d = &devices[i];
        if (d->com >= 0)
            fprintf(f, "%s|%s|%u|%d|%s\n", d->serial, d->description, d->type, d->com, d->path);
        else
            fprintf(f, "%s|%s|%u||%s\n", d->serial, d->description, d->type, d->path);
    }
    return fclose(f) == 0;
}

static device *find_device(const char *serial) {
    load_devices();
    for (int i = 0; i < device_count; i++)
        if (strcmp(devices[i].serial, serial) == 0) return &devices[i];
    return NULL;
}

static int is_open(const char *serial) {
    for (int i = 0; i < MAX_DEVICES; i++)
        if (handles[i] && strcmp(handles[i]->serial, serial) == 0) return 1;
    return 0;
}

static handle *valid(void *h) {
    for (int i = 0; i < MAX_DEVICES; i++)
        if (handles[i] && handles[i] == h) return handles[i];
    return NULL;
}

FT_STATUS FT_GetLibraryVersion(uint32_t *version) {
    *version = 0x00030215;
    return FT_OK;
}

FT_STATUS FT_CreateDeviceInfoList(uint32_t *count) {
    load_devices();
    *count = (uint32_t)device_count;
    return FT_OK;
}

FT_STATUS FT_GetDeviceInfoDetail(uint32_t index, uint32_t *flags, uint32_t *type, uint32_t *id, uint32_t *loc,
                                 char *serial, char *description, void **ft_handle) {
    if (index >= (uint32_t)device_count) return FT_DEVICE_NOT_FOUND;
    device *d = &devices[index];
    *flags = is_open(d->serial) ? FT_FLAGS_OPENED : 0;
    *type = d->type;
    *id = DEVICE_ID;
    *loc = index + 1;
    strcpy(serial, d->serial);
    strcpy(description, d->description);
    *ft_handle = NULL;
    return FT_OK;
}

FT_STATUS FT_OpenEx(void *arg, uint32_t flags, void **ft_handle) {
    device *d = NULL;
    *ft_handle = NULL;
    if (flags == FT_OPEN_BY_SERIAL_NUMBER) {
        d = find_device((const char *)arg);
    } else if (flags == FT_OPEN_BY_LOCATION) {
        uint32_t loc = (uint32_t)(uintptr_t)arg;
        load_devices();
        if (loc >= 1 && loc <= (uint32_t)device_count) d = &devices[loc - 1];
    } else {
        return FT_INVALID_PARAMETER;
    }
    if (!d) return FT_DEVICE_NOT_FOUND;
    if (is_open(d->serial)) return FT_DEVICE_NOT_OPENED;
    int slot = 0;
    while (slot < MAX_DEVICES && handles[slot]) slot++;
    if (slot == MAX_DEVICES) return FT_DEVICE_NOT_OPENED;
    int fd = -1;
    if (d->path[0]) {
        fd = open(d->path, O_RDWR | O_NOCTTY);
        if (fd < 0) return FT_DEVICE_NOT_OPENED;
        struct termios t;
        if (tcgetattr(fd, &t) == 0) {
            cfmakeraw(&t);
            tcsetattr(fd, TCSANOW, &t);
        }
    }
    handle *h = calloc(1, sizeof *h);
    copy_field(h->serial, sizeof h->serial, d->serial);
    h->fd = fd;
    h->latency = 16;
    handles[slot] = h;
    *ft_handle = h;
    return FT_OK;
}

FT_STATUS FT_Close(void *ft_handle) {
    for (int i = 0; i < MAX_DEVICES; i++) {
        if (handles[i] && handles[i] == ft_handle) {
            if (handles[i]->fd >= 0) close(handles[i]->fd);
            free(handles[i]);
            handles[i] = NULL;
            return FT_OK;
        }
    }
    return FT_INVALID_HANDLE;
}

FT_STATUS FT_GetComPortNumber(void *ft_handle, int32_t *com) {
    handle *h = valid(ft_handle);
    if (!h) return FT_INVALID_HANDLE;
    device *d = find_device(h->serial);
    *com = d ? d->com : -1;
    return FT_OK;
}

static FT_STATUS setting(void *ft_handle) { return valid(ft_handle) ? FT_OK : FT_INVALID_HANDLE; }

FT_STATUS FT_CyclePort(void *h) { return setting(h); }
FT_STATUS FT_SetBaudRate(void *h, uint32_t baud) { (void)baud; return setting(h); }
FT_STATUS FT_SetDataCharacteristics(void *h, uint8_t bits, uint8_t stop, uint8_t parity) {
    (void)bits; (void)stop; (void)parity; return setting(h);
}
FT_STATUS FT_SetFlowControl(void *h, uint16_t flow, uint8_t xon, uint8_t xoff) {
    (void)flow; (void)xon; (void)xoff; return setting(h);
}
FT_STATUS FT_SetUSBParameters(void *h, uint32_t in, uint32_t out) { (void)in; (void)out; return setting(h); }

FT_STATUS FT_SetTimeouts(void *ft_handle, uint32_t read_timeout, uint32_t write_timeout) {
    handle *h = valid(ft_handle);
    if (!h) return FT_INVALID_HANDLE;
    (void)write_timeout;
    h->read_timeout = read_timeout;
    return FT_OK;
}

FT_STATUS FT_GetLatencyTimer(void *ft_handle, uint8_t *latency) {
    handle *h = valid(ft_handle);
    if (!h) return FT_INVALID_HANDLE;
    *latency = h->latency;
    return FT_OK;
}

FT_STATUS FT_SetLatencyTimer(void *ft_handle, uint8_t latency) {
    handle *h = valid(ft_handle);
    if (!h) return FT_INVALID_HANDLE;
    h->latency = latency;
    return FT_OK;
}

static long long now_ms(void) {
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return ts.tv_sec * 1000LL + ts.tv_nsec / 1000000;
}

/* Waits for the bytes asked for until the read timeout (0: no timeout) and returns what came. */
FT_STATUS FT_Read(void *ft_handle, uint8_t *buffer, uint32_t count, uint32_t *returned) {
    handle *h = valid(ft_handle);
    *returned = 0;
    if (!h) return FT_INVALID_HANDLE;
    if (h->fd < 0) return FT_IO_ERROR;
    long long deadline = now_ms() + h->read_timeout;
    while (*returned < count) {
        int wait = -1;
        if (h->read_timeout) {
            long long left = deadline - now_ms();
            if (left <= 0) break;
            wait = (int)left;
        }
        struct pollfd p = { h->fd, POLLIN, 0 };
        int r = poll(&p, 1, wait);
        if (r < 0 && errno == EINTR) continue;
        if (r < 0) return FT_IO_ERROR;
        if (r == 0) break;
        ssize_t n = read(h->fd, buffer + *returned, count - *returned);
        if (n < 0 && (errno == EINTR || errno == EAGAIN)) continue;
        if (n <= 0) return FT_IO_ERROR;
        *returned += (uint32_t)n;
    }
    return FT_OK;
}

FT_STATUS FT_Write(void *ft_handle, const uint8_t *buffer, uint32_t count, uint32_t *written) {
    handle *h = valid(ft_handle);
    *written = 0;
    if (!h) return FT_INVALID_HANDLE;
    if (h->fd < 0) return FT_IO_ERROR;
    while (*written < count) {
        ssize_t n = write(h->fd, buffer + *written, count - *written);
        if (n < 0 && errno == EINTR) continue;
        if (n <= 0) return FT_IO_ERROR;
        *written += (uint32_t)n;
    }
    return FT_OK;
}

FT_STATUS FT_GetQueueStatusEx(void *ft_handle, uint32_t *rx_bytes) {
    handle *h = valid(ft_handle);
    if (!h) return FT_INVALID_HANDLE;
    int n = 0;
    if (h->fd >= 0 && ioctl(h->fd, FIONREAD, &n) != 0) return FT_IO_ERROR;
    *rx_bytes = (uint32_t)n;
    return FT_OK;
}

static FT_STATUS program(void *ft_handle, const char *description, const char *serial) {
    handle *h = valid(ft_handle);
    if (!h) return FT_INVALID_HANDLE;
    device *d = find_device(h->serial);
    if (!d) return FT_DEVICE_NOT_FOUND;
    if (description) copy_field(d->description, sizeof d->description, description);
    if (serial && *serial) {
        copy_field(d->serial, sizeof d->serial, serial);
        copy_field(h->serial, sizeof h->serial, serial);
    }
    return save_devices() ? FT_OK : FT_EEPROM_WRITE_FAILED;
}

FT_STATUS FT_EE_Program(void *ft_handle, program_data *data) {
    return program(ft_handle, data->Description, data->SerialNumber);
}

FT_STATUS FT_EEPROM_Read(void *ft_handle, void *eeprom, uint32_t size, char *manufacturer, char *manufacturer_id,
                         char *description, char *serial) {
    handle *h = valid(ft_handle);
    if (!h) return FT_INVALID_HANDLE;
    device *d = find_device(h->serial);
    if (!d || size < sizeof(eeprom_header)) return FT_INVALID_PARAMETER;
    eeprom_header *header = eeprom;
    header->VendorId = 0x0403;
    header->ProductId = 0x6001;
    header->SerNumEnable = 1;
    header->MaxPower = 90;
    strcpy(manufacturer, "FTDI");
    strcpy(manufacturer_id, "FT");
    strcpy(description, d->description);
    strcpy(serial, d->serial);
    return FT_OK;
}

FT_STATUS FT_EEPROM_Program(void *ft_handle, void *eeprom, uint32_t size, const char *manufacturer,
                            const char *manufacturer_id, const char *description, const char *serial) {
    (void)eeprom; (void)size; (void)manufacturer; (void)manufacturer_id;
    return program(ft_handle, description, serial);
}

/* Modem lines of a pseudo-terminal: a line with no signals set. */
static int is_pseudo_terminal(int fd) {
    struct stat st;
    return fstat(fd, &st) == 0 && S_ISCHR(st.st_mode) && major(st.st_rdev) >= 136 && major(st.st_rdev) <= 143;
}

int ioctl(int fd, unsigned long request, ...) {
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list args;
    va_start(args, request);
    void *arg = va_arg(args, void *);
    va_end(args);
    if (!real_ioctl) real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int result = real_ioctl(fd, request, arg);
    if (result == -1 && (errno == ENOTTY || errno == EINVAL)
        && (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)
        && is_pseudo_terminal(fd)) {
        if (request == TIOCMGET && arg) *(int *)arg = 0;
        return 0;
    }
    return result;
}
