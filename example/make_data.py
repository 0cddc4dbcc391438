# Writes the data folder's placeholder media: silent Ogg Opus songs and voice-overs (the .ogg names
# MusicManager and AudioManager.LoadVoiceOvers ask for) and plain PNG images (the Localize URLs).
# Run from the checkout: python3 example/make_data.py data
import os, struct, sys, zlib

def crc_table():
    t = []
    for i in range(256):
        r = i << 24
        for _ in range(8):
            r = ((r << 1) ^ 0x04C11DB7) if r & 0x80000000 else (r << 1)
        t.append(r & 0xFFFFFFFF)
    return t
TABLE = crc_table()

def ogg_crc(data):
    c = 0
    for b in data:
        c = ((c << 8) ^ TABLE[((c >> 24) ^ b) & 0xFF]) & 0xFFFFFFFF
    return c

def page(packets, granule, seq, flags, serial=0x5EED):
    lacing, body = b'', b''
    for p in packets:
        n = len(p)
        lacing += b'\xff' * (n // 255) + bytes([n % 255])
        body += p
    assert len(lacing) <= 255
    head = b'OggS' + struct.pack('<BBqIIIB', 0, flags, granule, serial, seq, 0, len(lacing)) + lacing
    crc = ogg_crc(head + body)
    return head[:22] + struct.pack('<I', crc) + head[26:] + body

def silent_opus(seconds):
    # Mono, the usual 312-sample pre-skip. Each audio packet is 120 ms: a SILK 60 ms TOC (config 3),
    # code 3 with two zero-length (DTX) frames, which a decoder plays as silence.
    skip = 312
    head = b'OpusHead' + struct.pack('<BBHIhB', 1, 1, skip, 48000, 0, 0)
    vendor = b'silence'
    tags = b'OpusTags' + struct.pack('<I', len(vendor)) + vendor + struct.pack('<I', 0)
    samples = int(round(seconds * 48000)) + skip
    count = -(-samples // 5760)
    packet = bytes([(3 << 3) | 3, 2])
    out = page([head], 0, 0, 0x02) + page([tags], 0, 1, 0)
    # About a second of sound a page; the last page's granule position ends the sound exactly.
    for first in range(0, count, 8):
        n = min(8, count - first)
        last = first + n == count
        out += page([packet] * n, samples if last else (first + n) * 5760, 2 + first // 8, 0x04 if last else 0)
    return out

def png(w, h, rgb):
    row = b'\x00' + bytes(rgb) * w
    def chunk(kind, data):
        return struct.pack('>I', len(data)) + kind + data + struct.pack('>I', zlib.crc32(kind + data) & 0xFFFFFFFF)
    return (b'\x89PNG\r\n\x1a\n' + chunk(b'IHDR', struct.pack('>IIBBBBB', w, h, 8, 2, 0, 0, 0))
            + chunk(b'IDAT', zlib.compress(row * h, 9)) + chunk(b'IEND', b''))

data = sys.argv[1]
for d in ('Music', 'VoiceOver', 'Images'):
    os.makedirs(os.path.join(data, d), exist_ok=True)
# MusicManager's songs 1..13 are MusicDirectoryURL + n + ".ogg".
for n in range(1, 14):
    open(os.path.join(data, 'Music', '%d.ogg' % n), 'wb').write(silent_opus(10))
# AudioManager.LoadVoiceOvers: the level of the example ("Baked 1").
for key in ('Lvl1-Isa10', 'Lvl1-Bal10', 'Lvl1-Bal20', 'Lvl1-Dof10', 'Lvl1-Dof20'):
    open(os.path.join(data, 'VoiceOver', key + '.ogg'), 'wb').write(silent_opus(2))
open(os.path.join(data, 'Images', 'KeyArt.png'), 'wb').write(png(453, 241, (40, 60, 140)))
open(os.path.join(data, 'Images', 'Hologram.png'), 'wb').write(png(256, 256, (60, 200, 220)))
