/*
 * Stand-in for a card terminal and its CT-API driver (CT_init, CT_data, CT_close), which the
 * readers in CardReader.Devices import under their vendors' library names. It is no driver: the
 * terminal and the card in it are a folder named by the environment variable CTAPI_TERMINAL:
 *   port          the port the terminal is on, as text (CT_init fails on any other port)
 *   mobile        present for a mobile terminal, which stores one card until it is erased
 *   KVK           the memory of a KVK, or
 *   EF.StatusVD, EF.PD, EF.VD, EF.Version   the files of an eGK (EF.Version: three 5-byte records)
 * With no card file the terminal is empty. Every byte of card data comes from these files.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define OK 0
#define ERR_INVALID (-1)
#define ERR_MEMORY (-11)
#define MAX_FILE 65536

static const unsigned char AID_KVK[] = { 0xD2, 0x76, 0x00, 0x00, 0x01, 0x01 };
static const unsigned char AID_EGK_ROOT[] = { 0xD2, 0x76, 0x00, 0x01, 0x44, 0x80, 0x00 };
static const unsigned char AID_EGK_HCA[] = { 0xD2, 0x76, 0x00, 0x00, 0x01, 0x02 };

static int open_ctn = -1;
static char current_file[32];

static const char *folder(void)
{
    return getenv("CTAPI_TERMINAL");
}

static void path_of(char *path, size_t size, const char *name)
{
    snprintf(path, size, "%s/%s", folder(), name);
}

static int exists(const char *name)
{
    char path[4096];
    path_of(path, sizeof path, name);
    return access(path, F_OK) == 0;
}

/* Reads a file of the folder into buf; returns its length, or -1 where it is missing. */
static long read_file(const char *name, unsigned char *buf, long size)
{
    char path[4096];
    long length;
    FILE *file;
    path_of(path, sizeof path, name);
    file = fopen(path, "rb");
    if (file == NULL)
        return -1;
    length = (long)fread(buf, 1, (size_t)size, file);
    fclose(file);
    return length;
}

static int has_kvk(void) { return exists("KVK"); }
static int has_egk(void) { return exists("EF.PD") || exists("EF.VD"); }

static const char *file_of_sfi(int sfi)
{
    switch (sfi)
    {
    case 0x01: return "EF.PD";
    case 0x02: return "EF.VD";
    case 0x0C: return "EF.StatusVD";
    case 0x10: return "EF.Version";
    default: return NULL;
    }
}

static unsigned short answer(unsigned char *response, unsigned short length, unsigned char sw1, unsigned char sw2)
{
    response[length] = sw1;
    response[length + 1] = sw2;
    return (unsigned short)(length + 2);
}

static int same_aid(const unsigned char *command, unsigned short lenc, const unsigned char *aid, size_t size)
{
    return lenc >= 5 + size && command[4] == size && memcmp(command + 5, aid, size) == 0;
}

static unsigned short terminal_command(const unsigned char *command, unsigned short lenc, unsigned char *response)
{
    if (lenc < 2 || command[0] != 0x20)
        return answer(response, 0, 0x6E, 0x00);
    switch (command[1])
    {
    case 0x11: /* RESET CT */
        return answer(response, 0, exists("mobile") ? 0x95 : 0x90, 0x00);
    case 0x12: /* REQUEST ICC: 9000 memory card, 9001 processor card */
        if (has_kvk())
            return answer(response, 0, 0x90, 0x00);
        if (has_egk())
            return answer(response, 0, 0x90, 0x01);
        return answer(response, 0, 0x62, 0x00);
    case 0x15: /* EJECT ICC */
        return answer(response, 0, 0x90, 0x00);
    default:
        return answer(response, 0, 0x6D, 0x00);
    }
}

static unsigned short select_file(const unsigned char *command, unsigned short lenc, unsigned char *response)
{
    current_file[0] = 0;
    if ((has_kvk() && same_aid(command, lenc, AID_KVK, sizeof AID_KVK)) ||
        (has_egk() && (same_aid(command, lenc, AID_EGK_ROOT, sizeof AID_EGK_ROOT) ||
                       same_aid(command, lenc, AID_EGK_HCA, sizeof AID_EGK_HCA))))
    {
        if (has_kvk())
            strcpy(current_file, "KVK");
        return answer(response, 0, 0x90, 0x00);
    }
    return answer(response, 0, 0x6A, 0x82);
}

/* READ BINARY: P1 with bit 8 set names a short file id and P2 the offset, else P1 P2 is the
   offset in the current file. Le 00 (or 00 00 00) reads to the end of the file. */
static unsigned short read_binary(const unsigned char *command, unsigned short lenc, unsigned char *response, unsigned short lenr)
{
    static unsigned char data[MAX_FILE];
    long offset, length, wanted, count;
    int wildcard;

    if (command[2] & 0x80)
    {
        const char *name = file_of_sfi(command[2] & 0x1F);
        if (name == NULL)
            return answer(response, 0, 0x6A, 0x82);
        strcpy(current_file, name);
        offset = command[3];
    }
    else
    {
        offset = ((command[2] & 0x7F) << 8) | command[3];
    }

    if (lenc == 7 && command[4] == 0)
        wanted = (command[5] << 8) | command[6];
    else if (lenc == 5)
        wanted = command[4];
    else
        return answer(response, 0, 0x67, 0x00);
    wildcard = wanted == 0;
    if (wildcard)
        wanted = lenc == 7 ? 65536 : 256;

    length = current_file[0] ? read_file(current_file, data, sizeof data) : -1;
    if (length < 0)
        return answer(response, 0, 0x6A, 0x82);
    if (offset > length)
        return answer(response, 0, 0x6B, 0x00);
    count = length - offset < wanted ? length - offset : wanted;
    if (count + 2 > lenr)
        return 0;
    memcpy(response, data + offset, (size_t)count);
    if (count < wanted && !wildcard)
        return answer(response, (unsigned short)count, 0x62, 0x82);
    return answer(response, (unsigned short)count, 0x90, 0x00);
}

/* READ RECORD: P1 is the record number, P2 the short file id shifted by three. */
static unsigned short read_record(const unsigned char *command, unsigned char *response)
{
    unsigned char data[64];
    const char *name = file_of_sfi(command[3] >> 3);
    long length = name ? read_file(name, data, sizeof data) : -1;
    int record = command[2];

    if (length < 0)
        return answer(response, 0, 0x6A, 0x82);
    if (record < 1 || record * 5 > length)
        return answer(response, 0, 0x6A, 0x83);
    memcpy(response, data + (record - 1) * 5, 5);
    return answer(response, 5, 0x90, 0x00);
}

/* ERASE BINARY: a mobile terminal forgets the card it stored. */
static unsigned short erase_binary(unsigned char *response)
{
    static const char *files[] = { "KVK", "EF.StatusVD", "EF.PD", "EF.VD", "EF.Version" };
    char path[4096];
    size_t i;

    if (!exists("mobile"))
        return answer(response, 0, 0x69, 0x86);
    for (i = 0; i < sizeof files / sizeof files[0]; i++)
    {
        path_of(path, sizeof path, files[i]);
        unlink(path);
    }
    current_file[0] = 0;
    return answer(response, 0, 0x90, 0x00);
}

static unsigned short card_command(const unsigned char *command, unsigned short lenc, unsigned char *response, unsigned short lenr)
{
    if (lenc < 4 || command[0] != 0x00)
        return answer(response, 0, 0x6E, 0x00);
    switch (command[1])
    {
    case 0xA4: return select_file(command, lenc, response);
    case 0xB0: return read_binary(command, lenc, response, lenr);
    case 0xB2: return read_record(command, response);
    case 0x0E: return erase_binary(response);
    default: return answer(response, 0, 0x6D, 0x00);
    }
}

signed char CT_init(unsigned short ctn, unsigned short port)
{
    char text[16] = { 0 };
    if (folder() == NULL || read_file("port", (unsigned char *)text, sizeof text - 1) < 0 || atoi(text) != port)
        return ERR_INVALID;
    open_ctn = ctn;
    current_file[0] = 0;
    return OK;
}

signed char CT_data(unsigned short ctn, unsigned char *dad, unsigned char *sad, unsigned short lenc,
                    unsigned char *command, unsigned short *lenr, unsigned char *response)
{
    unsigned char destination = *dad;
    unsigned short length;

    if (ctn != open_ctn || *lenr < 2)
        return ERR_INVALID;
    length = destination == 1 ? terminal_command(command, lenc, response)
                              : card_command(command, lenc, response, *lenr);
    if (length == 0)
        return ERR_MEMORY;
    *dad = *sad;
    *sad = destination;
    *lenr = length;
    return OK;
}

signed char CT_close(unsigned short ctn)
{
    if (ctn != open_ctn)
        return ERR_INVALID;
    open_ctn = -1;
    return OK;
}
