/* Stand-in for the maker's native crypt_compress library (the exports src/ExternalLib.cs declares).
 * The cipher is not rebuilt: encrypt and decrypt copy input to output. zip/unzip use zlib for real:
 * zip_content writes the zlib stream as base64 text (its output is a string buffer), unzip_content
 * reads a zlib (or gzip) byte stream and returns the output length, < 0 on error. Strings arrive and
 * leave as NUL-terminated UTF-8; every string output gets a terminating zero. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <zlib.h>

/* Copies n bytes of in to out (cut to max_out - 1) and ends with a zero; returns the length or -1. */
static int copy_out(const char *in, int n, char *out, int max_out)
{
    if (!in || !out || n < 0 || max_out <= 0) return -1;
    if (n > max_out - 1) n = max_out - 1;
    memmove(out, in, (size_t)n);
    out[n] = 0;
    return n;
}

static int copy_file(const char *in_file, const char *out_file)
{
    FILE *fin = fopen(in_file, "rb"), *fout;
    char buf[65536];
    size_t n;
    if (!fin) return -1;
    fout = fopen(out_file, "wb");
    if (!fout) { fclose(fin); return -2; }
    while ((n = fread(buf, 1, sizeof buf, fin)) > 0)
        if (fwrite(buf, 1, n, fout) != n) { fclose(fin); fclose(fout); return -3; }
    fclose(fin);
    return fclose(fout) == 0 ? 0 : -3;
}

int tool_init(void) { return 0; }

int encrypt_file(const char *in_file, const char *out_file) { return copy_file(in_file, out_file); }

int decrypt_file(const char *in_file, const char *out_file) { return copy_file(in_file, out_file); }

int encrypt_url(const char *in, char *out, int max_out, char *out2, int max_out2)
{
    if (out2 && max_out2 > 0) out2[0] = 0;
    return in ? copy_out(in, (int)strlen(in), out, max_out) : -1;
}

int decrypt_url(const char *in, char *out, int max_out)
{
    return in ? copy_out(in, (int)strlen(in), out, max_out) : -1;
}

int encrypt_content(const char *in, int in_len, char *out, int max_out, char *tmp, int tmp_len)
{
    return copy_out(in, in_len, out, max_out);
}

int decrypt_content(const char *in, int in_len, char *out, int max_out, char *tmp, int tmp_len)
{
    return copy_out(in, in_len, out, max_out);
}

int unzip_content(const unsigned char *in, int in_len, unsigned char *out, int max_out)
{
    z_stream zs;
    int ret, len;
    if (!in || !out || in_len < 0 || max_out <= 0) return -1;
    memset(&zs, 0, sizeof zs);
    if (inflateInit2(&zs, 15 + 32) != Z_OK) return -2;
    zs.next_in = (unsigned char *)in;
    zs.avail_in = (uInt)in_len;
    zs.next_out = out;
    zs.avail_out = (uInt)max_out;
    ret = inflate(&zs, Z_FINISH);
    len = (int)zs.total_out;
    inflateEnd(&zs);
    if (ret != Z_STREAM_END) return ret == Z_BUF_ERROR && zs.avail_out == 0 ? -3 : -4;
    if (len < max_out) out[len] = 0;
    return len;
}

int zip_content(const char *in, int in_len, char *out, int max_out)
{
    static const char b64[] = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";
    unsigned char *z;
    uLongf z_len;
    int i, n = 0;
    if (!in || !out || in_len < 0 || max_out <= 0) return -1;
    z_len = compressBound((uLong)in_len);
    z = (unsigned char *)malloc(z_len);
    if (!z) return -2;
    if (compress(z, &z_len, (const unsigned char *)in, (uLong)in_len) != Z_OK) { free(z); return -3; }
    if ((int)((z_len + 2) / 3 * 4) > max_out - 1) { free(z); return -4; }
    for (i = 0; i < (int)z_len; i += 3) {
        unsigned v = (unsigned)z[i] << 16 | (i + 1 < (int)z_len ? z[i + 1] << 8 : 0) | (i + 2 < (int)z_len ? z[i + 2] : 0);
        out[n++] = b64[v >> 18 & 63];
        out[n++] = b64[v >> 12 & 63];
        out[n++] = i + 1 < (int)z_len ? b64[v >> 6 & 63] : '=';
        out[n++] = i + 2 < (int)z_len ? b64[v & 63] : '=';
    }
    out[n] = 0;
    free(z);
    return n;
}
