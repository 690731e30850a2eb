#!/usr/bin/env python3
"""Stand-in for a face-recognition terminal (not available here): plays one terminal over HTTP
against the running FaceServerManager, signing requests as Form1.GetSign checks them.

Usage: python3 terminal.py SN ENCRYPTKEY [PIN] [--url http://127.0.0.1:30000]
Calls registerDevice, syncTime, getCmd, updateCmdResult (success for every command getCmd
returned), attLog (two records with a photo) and verify (PIN and an unknown pin), printing each
answer.
"""
import argparse
import base64
import hashlib
import json
import time
import urllib.parse
import urllib.request

# A tiny 8x8 grey JPEG, sent as the record photo.
PHOTO = ("/9j/4AAQSkZJRgABAQAAAQABAAD/2wBDABALDA4MChAODQ4SERATGCgaGBYWGDEjJR0oOjM9PDkzODdASFxOQERXRTc4"
         "UG1RV19iZ2hnPk1xeXBkeFxlZ2P/wAALCAAIAAgBAREA/8QAFAABAAAAAAAAAAAAAAAAAAAAAP/EABQQAQAAAAAAAAAA"
         "AAAAAAAAAAD/2gAIAQEAAD8AP//Z")


def sign(sn, tm, body, key):
    # The values sn, time, body ("\n" as "_") and key, empty ones left out, sorted ordinally
    # (UTF-16 code units, as string.CompareOrdinal), joined, MD5 as upper-case hex.
    values = [v for v in (sn, tm, body.replace("\n", "_"), key) if v]
    values.sort(key=lambda v: v.encode("utf-16-be"))
    return hashlib.md5("".join(values).encode("utf-8")).hexdigest().upper()


def call(args, act, body=None):
    tm = time.strftime("%Y%m%d%H%M%S")
    query = urllib.parse.urlencode({"sn": args.sn, "time": tm, "sign": sign(args.sn, tm, body or "", args.key)})
    data = body.encode("utf-8") if body is not None else None
    req = urllib.request.Request(args.url.rstrip("/") + "/" + act + "?" + query, data=data)
    with urllib.request.urlopen(req, timeout=30) as resp:
        text = resp.read().decode("utf-8")
    print("== " + act)
    print(short(text) if text else "(empty answer)")
    return json.loads(text) if text else None


def short(text):
    # Long strings (the photo in TMP) are shortened for printing.
    def cut(o):
        if isinstance(o, dict):
            return {k: cut(v) for k, v in o.items()}
        if isinstance(o, list):
            return [cut(v) for v in o]
        if isinstance(o, str) and len(o) > 60:
            return o[:40] + "...(%d chars)" % len(o)
        return o
    try:
        return json.dumps(cut(json.loads(text)), ensure_ascii=False)
    except ValueError:
        return text


def main():
    p = argparse.ArgumentParser(description="Play one face terminal against FaceServerManager.")
    p.add_argument("sn")
    p.add_argument("key", help="the device's EncryptKey")
    p.add_argument("pin", nargs="?", default="1", help="user ID to verify and to log records for")
    p.add_argument("--url", default="http://127.0.0.1:30000")
    args = p.parse_args()

    call(args, "registerDevice")
    call(args, "syncTime")
    answer = call(args, "getCmd")
    cmds = ((answer or {}).get("_data") or {}).get("cmd") or []
    # The command ID is "CommandID", "comID" or "comid", depending on the command.
    ids = [v for c in cmds for k, v in c.items() if k.lower() in ("comid", "commandid")]
    if ids:
        call(args, "updateCmdResult", json.dumps([{"C": i, "cmdResult": 0, "msg": ""} for i in ids]))
    else:
        print("== updateCmdResult skipped: getCmd returned no command")

    first = int(time.time())
    records = []
    for n in range(2):
        records.append({"record_id": first + n, "pin": args.pin,
                        "time": time.strftime("%Y%m%d%H%M%S", time.localtime(first + n)),
                        "temperature": 36.5, "abnormal_temperature": 0, "unupload_num": 0,
                        "image_size": len(base64.b64decode(PHOTO)), "Image_data": PHOTO})
    call(args, "attLog", json.dumps(records))

    for pin in (args.pin, "99999999"):
        call(args, "verify", json.dumps({"pin": pin, "time": time.strftime("%Y%m%d%H%M%S")}))


if __name__ == "__main__":
    main()
