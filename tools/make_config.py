#!/usr/bin/env python3
"""Writes the config tables (src/Resources/Config/*.bytes) in the tabtoy binary form that
stubs/tabtoy/DataReader.cs reads and src/DataBase/DataConfig_*.cs walk.
Run from anywhere: python3 tools/make_config.py"""
import os, struct

OUT = os.path.join(os.path.dirname(os.path.abspath(__file__)), '..', 'src', 'Resources', 'Config')
INT32, UINT64, FLOAT, STRING, BOOL, STRUCT = 1, 4, 5, 6, 7, 10  # tag = (type << 16) | field index


def s(text):
    b = text.encode('utf-8')
    return struct.pack('<i', len(b)) + b


ENCODE = {INT32: lambda v: struct.pack('<i', v), UINT64: lambda v: struct.pack('<Q', v),
          FLOAT: lambda v: struct.pack('<f', v), STRING: s, BOOL: lambda v: struct.pack('<?', v)}


def record(fields, row):
    """fields: [(name, type)] in field-index order; row: dict of values."""
    out = b''
    for index, (name, kind) in enumerate(fields):
        out += struct.pack('<i', kind << 16 | index) + ENCODE[kind](row[name])
    return out


def table(path, fields, rows):
    data = s('TABTOY') + struct.pack('<i', 2) + s('config')  # header: magic, version, build id
    for row in rows:
        body = record(fields, row)
        data += struct.pack('<ii', STRUCT << 16, len(body)) + body  # tag 0xa0000: one row
    with open(os.path.join(OUT, path), 'wb') as f:
        f.write(data)


BALL = [('ID', INT32), ('Coins', UINT64), ('BasicCoins', UINT64), ('StoreUnlockID', INT32),
        ('PrefabPath', STRING), ('UIPrefabPath', STRING), ('BallName', STRING), ('BallInfo', STRING),
        ('BallSkin', STRING), ('WaterStain', STRING), ('BasicDia', INT32)]
EXP = [('ID', INT32), ('NeedExperience', INT32), ('CoinReward', UINT64), ('DiaReward', INT32)]
STORE = [('ID', INT32), ('CardName', STRING), ('Price', INT32), ('Effect', STRING), ('NextLvID', INT32),
         ('CardType', STRING), ('Income', FLOAT), ('isCanBuy', BOOL)]

balls = [dict(ID=L, Coins=5 * 3 ** (L - 1), BasicCoins=50 * 3 ** (L - 1), StoreUnlockID=L,
              PrefabPath='Ball/ball_%d' % L, UIPrefabPath='', BallName='Ball %d' % L, BallInfo='Info %d' % L,
              BallSkin='Skin/skin_%d' % L, WaterStain='FF0000', BasicDia=0) for L in range(1, 31)]
balls += [dict(ID=i, Coins=0, BasicCoins=0, StoreUnlockID=99, PrefabPath='', UIPrefabPath='', BallName=name,
               BallInfo='', BallSkin='', WaterStain='FFFFFF', BasicDia=0)
          for i, name in ((31, 'Egg'), (32, 'Colour egg'))]
levels = [dict(ID=n, NeedExperience=10 * n, CoinReward=100 * n, DiaReward=n) for n in range(1, 32)]
cards = [dict(zip(('ID', 'CardName', 'Price', 'Effect', 'NextLvID', 'CardType', 'Income', 'isCanBuy'), c)) for c in (
    (1, 'Speed I', 10, 'speed x1.5', 2, 'Accelerate', 0.5, True),
    (2, 'Speed II', 20, 'speed x2', 0, 'Accelerate', 1.0, False),
    (3, 'Income I', 10, 'income x1.5', 4, 'AddMoney', 0.5, True),
    (4, 'Income II', 20, 'income x2', 0, 'AddMoney', 1.0, False),
    (5, 'Slot 10', 30, 'unlock slot', 6, 'AddPosition', 9, True),
    (6, 'Slot 11', 40, 'unlock slot', 7, 'AddPosition', 10, False),
    (7, 'Slot 12', 50, 'unlock slot', 0, 'AddPosition', 11, False))]

os.makedirs(OUT, exist_ok=True)
table('BallConfig.bytes', BALL, balls)
table('ExperienceConfig.bytes', EXP, levels)
table('StoreConfig.bytes', STORE, cards)
