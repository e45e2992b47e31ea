#!/usr/bin/env python3
"""Writes the placeholder content into src/Content: one flat-coloured, opaque PNG for each
texture that LoadContent names, and a silent XACT project (Audio.xgs, Wave Bank.xwb,
Sound Bank.xsb) holding every cue that the game asks for. The art and sound are missing;
these only let the game load and run."""
import hashlib, os, re, struct, zlib

here = os.path.dirname(os.path.abspath(__file__))
content = os.path.join(here, "..", "src", "Content")
source = open(os.path.join(here, "..", "src", "Game1.ContentAndUpdate.cs"), encoding="utf-8").read()
names = re.findall(r'Content\.Load<Texture2D>\("([^"]+)"\)', source)

# Sizes that Draw's source rectangles and layout rely on; any other texture is 32x32.
sizes = {"title": (640, 480), "field0": (640, 480), "titlet": (400, 80), "pressstart": (240, 24),
         "menu1": (160, 96), "menu1e": (160, 96), "language": (160, 64), "upper": (640, 32),
         "object": (480, 48), "effect": (128, 32), "status": (200, 48), "statuse": (200, 48),
         "hpgauge": (100, 8), "hpgauge2": (100, 8), "hp": (24, 8), "score": (120, 16),
         "stage": (160, 40), "stagee": (160, 40), "pause": (240, 120), "pausee": (240, 120),
         "operation": (320, 100), "operatione": (320, 100), "shopso": (48, 16), "save": (160, 32),
         "savee": (160, 32), "lyrics": (400, 240), "theend": (320, 80)}
for name in names:
    if re.fullmatch(r"chara\d?", name):
        sizes[name] = (512, 256)
    elif re.fullmatch(r"field\d\d|story\de?", name):
        sizes[name] = (640, 480)
    elif re.fullmatch(r"ending\d\de?", name):
        sizes[name] = (320, 48)
    elif re.fullmatch(r"shop\d\de?", name):
        sizes[name] = (400, 300)

def chunk(kind, data):
    return struct.pack(">I", len(data)) + kind + data + struct.pack(">I", zlib.crc32(kind + data))

for name in names:
    width, height = sizes.get(name, (32, 32))
    digest = hashlib.md5(name.encode()).digest()
    colour = bytes(64 + b % 192 for b in digest[:3])
    rows = b"".join(b"\0" + colour * width for _ in range(height))
    png = (b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", struct.pack(">IIBBBBB", width, height, 8, 2, 0, 0, 0))
           + chunk(b"IDAT", zlib.compress(rows, 9)) + chunk(b"IEND", b""))
    open(os.path.join(content, name + ".png"), "wb").write(png)

# Audio.xgs: format 42, one category, no variables, curves or reverb.
xgs = struct.pack("<IHHHIIB", 0x46534758, 0, 42, 0, 0, 0, 0)
xgs += struct.pack("<7H", 1, 0, 0, 0, 0, 0, 0)
xgs += struct.pack("<11I", 77, 87, 0, 0, 0, 0, 87, 95, 0, 0, 0)
xgs += struct.pack("<BHHBHBB", 0xFF, 0, 0, 0, 0, 0xB4, 1) + b"Default\0"
open(os.path.join(content, "Audio.xgs"), "wb").write(xgs)

# Wave Bank.xwb: version 46, one wave of 0.1 s of 16-bit mono silence at 22050 Hz.
wave = bytes(4410)
fmt = 0 | (1 << 2) | (22050 << 5) | (2 << 23) | (1 << 31)
xwb = b"WBND" + struct.pack("<ii", 46, 44)
xwb += struct.pack("<10i", 52, 84, 136, 24, 0, 0, 0, 0, 160, len(wave))
xwb += struct.pack("<ii", 0, 1) + b"Wave Bank".ljust(64, b"\0") + struct.pack("<iii", 24, 0, 4)
xwb += struct.pack("<iIiiii", 0, fmt, 0, len(wave), 0, 0) + wave
open(os.path.join(content, "Wave Bank.xwb"), "wb").write(xwb)

# Sound Bank.xsb: format 43, one simple cue per name, all playing that one silent wave.
cues = ["stage", "stage2", "stage3", "stage4", "stage5", "opening", "story", "ending", "pause",
        "hit2", "end", "cursor", "attack01", "levelup", "eat"]
table = b"\0".join(c.encode() for c in cues) + b"\0"
cuesat = 74 + 64
soundat = cuesat + 5 * len(cues)
bankat = soundat + 12
namesat = bankat + 64
xsb = struct.pack("<IHHHIIB", 0x4B424453, 0, 43, 0, 0, 0, 0)
xsb += struct.pack("<HHHHBHHH", len(cues), 0, 0, len(cues), 1, 1, len(table), 0)
xsb += struct.pack("<10I", cuesat, 0, namesat, 0, 0, 0, bankat, 0, 0, soundat)
xsb += bytes(64) + b"".join(struct.pack("<BI", 0, soundat) for _ in cues)
xsb += struct.pack("<BHBhBHHB", 0, 0, 0xB4, 0, 0, 0, 0, 0)
xsb += b"Wave Bank".ljust(64, b"\0") + table
open(os.path.join(content, "Sound Bank.xsb"), "wb").write(xsb)
print(len(names), "textures and 3 XACT files in", os.path.normpath(content))
