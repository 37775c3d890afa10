// Text of the native stand-ins: UTF-8 inside, UTF-16 (char16_t) across the C# imports.
#pragma once
#include <string>

// UTF-16 of UTF-8 text
inline std::u16string utf16(const std::string &text)
{
    std::u16string out;
    for (size_t i = 0; i < text.size();)
    {
        unsigned char lead = text[i];
        int more = lead >= 0xF0 ? 3 : lead >= 0xE0 ? 2 : lead >= 0xC0 ? 1 : 0;
        char32_t c = more ? lead & (0x3F >> more) : lead;
        for (i++; more-- > 0 && i < text.size(); i++)
            c = c << 6 | (text[i] & 0x3F);
        if (c >= 0x10000)
            out += {char16_t(0xD7C0 + (c >> 10)), char16_t(0xDC00 | (c & 0x3FF))};
        else
            out += char16_t(c);
    }
    return out;
}

// UTF-8 of NUL-ended UTF-16 text; "" for NULL
inline std::string utf8(const char16_t *text)
{
    std::string out;
    for (; text && *text; text++)
    {
        char32_t c = *text;
        if (c >= 0xD800 && c < 0xDC00 && text[1] >= 0xDC00 && text[1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (*++text - 0xDC00);
        if (c < 0x80)
            out += char(c);
        else if (c < 0x800)
            out += {char(0xC0 | c >> 6), char(0x80 | (c & 0x3F))};
        else if (c < 0x10000)
            out += {char(0xE0 | c >> 12), char(0x80 | (c >> 6 & 0x3F)), char(0x80 | (c & 0x3F))};
        else
            out += {char(0xF0 | c >> 18), char(0x80 | (c >> 12 & 0x3F)), char(0x80 | (c >> 6 & 0x3F)), char(0x80 | (c & 0x3F))};
    }
    return out;
}
