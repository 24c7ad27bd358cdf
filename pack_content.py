#!/usr/bin/env python3
"""Packs a content folder into the content file the program reads (demo.dat): a zip whose local
headers carry the sizes, every byte stored as (b - 233) mod 256. Usage: pack_content.py DIR OUT"""
import io, os, sys, zipfile

def main(folder, out):
    data = io.BytesIO()
    with zipfile.ZipFile(data, 'w', zipfile.ZIP_DEFLATED) as archive:
        for root, _, files in sorted(os.walk(folder)):
            for name in sorted(files):
                path = os.path.join(root, name)
                archive.write(path, os.path.relpath(path, folder).replace(os.sep, '/').lower())
    with open(out, 'wb') as f:
        f.write(bytes((b - 233) % 256 for b in data.getvalue()))

if __name__ == '__main__':
    main(sys.argv[1], sys.argv[2])
