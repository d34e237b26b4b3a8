#!/usr/bin/env python3
"""Stand-in for the other stock program's data folder that SelmeTra's start-up scripts read.

Writes, from a fixed seed, into this folder:
  codes.dat        the code list: int32 count, then per stock int32 market (1 Shanghai, 0 Shenzhen),
                   int32 byte length and UTF-8 bytes of the code, the same for the name
  sh600001.day ... one day file per stock, 32-byte records: int32 date yyyymmdd, int32 open, high,
                   low, close in cents, float32 amount, int32 volume, int32 reserved; little-endian
Prices follow a random walk over 300 weekdays. 000004 has one bar with a zero price, and 300004 is
listed but has no day file. The files it writes are committed; run it again to remake them.
"""
import datetime, os, random, struct

STOCKS = [
    ("600001", "东方钢铁", 1), ("600002", "华夏电力", 1), ("600003", "长江航运", 1), ("600004", "黄河化工", 1),
    ("600005", "中原煤业", 1), ("600006", "江南纺织", 1), ("600007", "天山水泥", 1), ("600008", "南方医药", 1),
    ("601001", "北海银行", 1), ("601002", "金山证券", 1),
    ("000001", "海滨地产", 0), ("000002", "万和电器", 0), ("000003", "新安食品", 0), ("000004", "宏达机械", 0),
    ("000005", "金龙汽车", 0), ("000006", "明珠药业", 0), ("300001", "创新科技", 0), ("300002", "智能软件", 0),
    ("300003", "云端网络", 0), ("300004", "绿色能源", 0),
]
DAYS = 300
NO_FILE = "300004"
ZERO_BAR = ("000004", 150)


def weekdays(count):
    day, out = datetime.date(2025, 1, 2), []
    while len(out) < count:
        if day.weekday() < 5:
            out.append(int(day.strftime("%Y%m%d")))
        day += datetime.timedelta(days=1)
    return out


def main():
    here = os.path.dirname(os.path.abspath(__file__))
    rng = random.Random(20091001)
    with open(os.path.join(here, "codes.dat"), "wb") as f:
        f.write(struct.pack("<i", len(STOCKS)))
        for code, name, sh in STOCKS:
            c, n = code.encode("utf-8"), name.encode("utf-8")
            f.write(struct.pack("<ii", sh, len(c)) + c + struct.pack("<i", len(n)) + n)
    dates = weekdays(DAYS)
    for code, name, sh in STOCKS:
        if code == NO_FILE:
            continue
        close = rng.uniform(500, 3000)
        with open(os.path.join(here, ("sh" if sh else "sz") + code + ".day"), "wb") as f:
            for i, date in enumerate(dates):
                open_ = close * (1 + rng.uniform(-0.02, 0.02))
                close = max(100.0, open_ * (1 + rng.uniform(-0.05, 0.05)))
                high = max(open_, close) * (1 + rng.uniform(0, 0.02))
                low = min(open_, close) * (1 - rng.uniform(0, 0.02))
                volume = rng.randint(10000, 2000000)
                bar = [int(round(x)) for x in (open_, high, low, close)]
                if (code, i) == ZERO_BAR:
                    bar[3] = 0
                f.write(struct.pack("<iiiiifii", date, *bar, volume * close / 100.0, volume, 0))


if __name__ == "__main__":
    main()
