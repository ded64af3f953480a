#!/usr/bin/env python3
"""Stand-in for the GPS server's feeding side (the server itself is not rebuilt).

Writes sample UR-02 and UR-03 devices and their tracks into the databases pelmenia02, pelmenia03 and
pelmenia03_v2 made by start.sh, the way the server fills them: frames packed as
drarorio.gps_data_frame (48 bytes, the layout at the top of drarorio/src/gps_data_frame.cs), several frames per gps_data row. The SQL
is piped into psql (python3 stdlib only).

  feeder.py feed            replace the sample data (a fixed day 2026-12-01 and a drive ending now)
  feeder.py live            append a frame every few seconds for the real-time device (bounded)
  feeder.py online on|off   set the state is_gpsd_online() reports
  feeder.py ini             write the program's database settings (zaltedor.ini) for this server
  feeder.py describe        print the sample devices, places and event times

Connection: --host 127.0.0.1 --port $PGPORT (55432) as postgres/postgres; psql from $PGBIN.
"""
import argparse, base64, datetime, glob, math, os, random, struct, subprocess, sys, time

UTC = datetime.timezone.utc
UR_EPOCH = datetime.datetime(2000, 1, 1, tzinfo=UTC)
FIXED_DAY = datetime.datetime(2026, 12, 1, 6, 0, tzinfo=UTC)

# frame flags (gps_data_frame.cs)
ALARM, DS1, DS2, ENGINE_STOP, FUEL_SENSOR, GPS_ON, UR02_RF, IGNITION, RESET, VISIBLE = (1 << i for i in range(10))

# places (lat, lon in degrees): depot A, fuel station B, customer C and the waypoints between them
PLACES = {'A': (55.7000, 37.5000), 'B': (55.8000, 37.7000), 'C': (55.9000, 37.5000)}
ROUTES = {'AB': [(55.7300, 37.5600), (55.7700, 37.6500)],
          'BC': [(55.8500, 37.6600), (55.8800, 37.5600)],
          'CA': [(55.8300, 37.4700), (55.7600, 37.4600)]}
# the day: (kind, place or route, minutes parked); times below are minutes into that part
PLAN = [('park', 'A', 10), ('drive', 'AB', 0), ('park', 'B', 30), ('drive', 'BC', 0),
        ('park', 'C', 25), ('drive', 'CA', 0), ('park', 'A', 15)]
# fuel sensor calibration: (fuel_level in UR units, millilitres)
CALIBRATION = [(800, 0), (16000, 18000), (32000, 39000), (48000, 60000), (60000, 75000)]

TEST_USER, TEST_PASS = 'tester', 'tester'      # multi-user account with the assigned devices
ADMIN_USER, ADMIN_PASS = 'manager', 'manager'  # multi-user account with the admin privilege
# UR-02: id, name, description, status, settings, fuel per 100 km, track variant (None = no track), recent
UR02 = [(1, 'Truck UR02-1', 'Depot truck', 2, '30;0;0', 12.5, 0, True),
        (2, 'Tractor UR02-2', 'Field tractor', 1, '60;1;0', 20.0, 1, True),
        (5, 'Spare UR02-5', '', 0, '60;0;1', None, None, False)]
# UR-03: imei, name, description, reinit, online, auth warning, user config, device config, firmware,
# fuel per 100 km, track variant, recent, alarm, multi-user accounts it is assigned to
UR03 = [('356938035643809', 'Van 1 (real time)', 'Delivery van', 0, 1, '', '30;0;0;0;89001112233;',
         '30;0;0;0;89001112233;', '3.2.1', 11.0, 0, True, False, (TEST_USER, ADMIN_USER)),
        ('356938035643817', 'Truck 2 (alarm)', 'Long haul', 0, 1, '', '60;10;0;2;89001112233;',
         '60;10;0;2;89001112233;', '3.2.1', 30.0, 1, True, True, (TEST_USER,)),
        ('356938035643825', 'Car 3', 'Pool car', 0, 0, '', '60;10;0;0;;', '60;10;0;0;;', '3.1.0',
         8.5, 2, False, False, (TEST_USER,)),
        ('356938035643833', 'Car 4 (reinit)', '', 1, 0, 'Unknown SIM card', '60;15;0;0;;', '60;10;0;0;;',
         '', None, None, False, False, (TEST_USER,)),
        ('356938035643841', 'Spare 5', 'Not assigned', 0, 0, '', '60;10;0;0;;', '60;10;0;0;;', '3.1.0',
         None, 3, False, False, ())]
REALTIME_IMEI = UR03[0][0]
CALIBRATED = (UR03[0][0], UR03[1][0])          # UR-03 devices with a fuel calibration table (and UR-02 id 1)


def ur_time(dt):
    return int((dt - UR_EPOCH).total_seconds())


def distance(p, q):
    """metres between (lat, lon) points, equirectangular (short distances)"""
    k = 6371000.0 * math.pi / 180
    return math.hypot((q[0] - p[0]) * k, (q[1] - p[1]) * k * math.cos(math.radians(p[0])))


def fuel_level(litres):
    ml = litres * 1000
    for (x0, y0), (x1, y1) in zip(CALIBRATION, CALIBRATION[1:]):
        if ml <= y1:
            return int(x0 + (ml - y0) * (x1 - x0) / (y1 - y0))
    return CALIBRATION[-1][0]


def pack(t, lat, lon, alt, ve, vn, fuel, a1, a2, a3, ign_mv, pwr_mv, flags, gps_status, sim, reset):
    return struct.pack('<IffffffHHHHHHHBBB3x', t, math.radians(lat), math.radians(lon), alt, ve, vn, 0.0,
                       fuel, a1, a2, a3, ign_mv, pwr_mv, flags, gps_status, sim, reset)


def samples(variant):
    """the day's positions: (seconds from start, part index, minutes into part, lat, lon, v_east, v_north)"""
    rnd = random.Random(1000 + variant)
    shift = (0.01 * variant, 0.015 * variant)
    out, t = [], 0
    for part, (kind, where, minutes) in enumerate(PLAN):
        if kind == 'park':
            lat0, lon0 = PLACES[where]
            for s in range(0, minutes * 60, 60):
                out.append((t + s, part, s / 60, lat0 + rnd.uniform(-2e-5, 2e-5), lon0 + rnd.uniform(-2e-5, 2e-5), 0.0, 0.0))
            t += minutes * 60
            continue
        pts = [PLACES[where[0]]] + ROUTES[where] + [PLACES[where[1]]]
        s = 0
        for p, q in zip(pts, pts[1:]):
            leg, done = distance(p, q), 0.0
            head = math.atan2((q[1] - p[1]) * math.cos(math.radians(p[0])), q[0] - p[0])
            while done < leg:
                f = done / leg
                v = min(13.0, 4.0 + s / 10) + rnd.uniform(-2, 2)
                out.append((t + s, part, s / 60, p[0] + (q[0] - p[0]) * f, p[1] + (q[1] - p[1]) * f,
                            v * math.sin(head), v * math.cos(head)))
                done += v * 30
                s += 30
        t += s
    return [(t, part, m, lat + shift[0], lon + shift[1], ve, vn) for t, part, m, lat, lon, ve, vn in out], t


def frames(start, variant, ur02, alarm):
    """(packed frame, visible) of one day starting at datetime start"""
    rnd = random.Random(2000 + variant)
    out, fuel, last, fix = [], 25.0, None, None
    for i, (s, part, m, lat, lon, ve, vn) in enumerate(samples(variant)[0]):
        kind, minutes = PLAN[part][0], PLAN[part][2]
        flags, reset, sim, a1 = FUEL_SENSOR | GPS_ON | (UR02_RF if ur02 else 0), 0, 0, 1200
        if kind == 'drive':
            ignition = True
        elif part == 0:
            ignition = m >= 8
        else:
            ignition = m < 1 or (part < len(PLAN) - 1 and m >= minutes - 1)
        visible = not (part == 0 and m < 2)                       # searching satellites after power on
        if part == 0 and m == 0:
            flags |= RESET                                        # power on
        if part == 1 and i % 23 == 0:
            visible = False                                       # single lost fixes
        if part == 1 and 10 <= m < 13 and not ur02:
            sim = 2                                               # no GSM network
        if part == 2:
            if 6 <= m < 12:
                flags |= DS1                                      # door closed while refuelling
            if 8 <= m < 11:
                fuel += 40.0 / 3                                  # refuel: +40 l in 3 minutes
        if part == 3:
            flags |= DS2
            if m == 12:
                flags |= RESET                                    # watchdog reset
                reset = 1
            if 12 <= m < 13.5:
                visible = False
        if part == 4:
            if 5 <= m < 20:
                a1 = 3300                                         # analog sensor 1 jumps
            if 10 <= m < 12:
                fuel -= 7.5                                       # drain: -15 l in 2 minutes
        if part == 5:
            if alarm and m >= 2:
                flags |= ALARM
            if 12 <= m < 24:
                visible = False                                   # no satellites for 12 minutes
        if kind == 'drive' and last:
            fuel -= distance(last, (lat, lon)) * 0.12 / 1000      # 12 l per 100 km
        last = (lat, lon)
        if ignition:
            flags |= IGNITION
        if visible:
            flags |= VISIBLE
            fix = (lat, lon)
        else:
            ve = vn = 0.0
            lat, lon = fix or (lat, lon)
        raw = pack(ur_time(start) + s, lat, lon, 150 + 20 * math.sin(s / 900.0), ve, vn,
                   max(0, fuel_level(fuel) + rnd.randint(-8, 8)), a1, 0, 500 + rnd.randint(0, 20),
                   13900 if ignition else 0, 14200 if ignition else 12500, flags, 0 if visible else 1, sim, reset)
        out.append((raw, visible))
    return out


def day_starts(variant, recent):
    """start times of the fixed day and (if recent) of the drive that ends about now"""
    length = samples(variant)[1]
    starts = [FIXED_DAY + datetime.timedelta(minutes=20 * variant)]
    if recent:
        now = datetime.datetime.now(UTC).replace(second=0, microsecond=0)
        starts.append(now - datetime.timedelta(seconds=length + 120, minutes=20 * variant))
    return starts


def rows(variant, recent, per_row, ur02=False, alarm=False):
    """gps_data rows in time order: (time_stamp, visible frames, bytea literal)"""
    out = []
    for start in sorted(day_starts(variant, recent)):
        fr = frames(start, variant, ur02, alarm)
        for k in range(0, len(fr), per_row):
            chunk = fr[k:k + per_row]
            ts = struct.unpack_from('<I', chunk[0][0])[0]
            out.append((ts, sum(1 for _, v in chunk if v), bytea(b''.join(r for r, _ in chunk))))
    return out


def q(s):
    return 'NULL' if s is None else "'" + str(s).replace("'", "''") + "'"


def bytea(b):
    return "'\\x" + b.hex() + "'"


def values(table, cols, items):
    """one INSERT per 200 rows"""
    out = []
    for k in range(0, len(items), 200):
        out.append('INSERT INTO %s (%s) VALUES\n%s;' % (table, cols, ',\n'.join(
            '(' + ', '.join(map(str, it)) + ')' for it in items[k:k + 200])))
    return '\n'.join(out)


CAL_DDL = ('CREATE TABLE IF NOT EXISTS fuel_level_calibration (id bigserial primary key, ur02_id int, '
           'ur03_imei char(15), hw_unit int not null, litre int not null);')


def sql02():
    out = ['BEGIN;', 'TRUNCATE devices, gps_data, devices_data, command_list, answer_list RESTART IDENTITY;',
           CAL_DDL, 'TRUNCATE fuel_level_calibration RESTART IDENTITY;']
    out.append(values('devices', 'device_id, device_name, device_desc, device_status, device_settings',
                      [(d, q(n), q(ds), st, q(cfg)) for d, n, ds, st, cfg, _, _, _ in UR02]))
    out.append(values('devices_data', 'device_id, fuel_consumption_on_100km',
                      [(d, f) for d, _, _, _, _, f, _, _ in UR02 if f is not None]))
    for d, _, _, _, _, _, variant, recent in UR02:
        if variant is not None:
            out.append(values('gps_data', 'device_id, time_stamp, gps_data',
                              [(d, ts, b) for ts, _, b in rows(variant, recent, 10, ur02=True)]))
    cal = [(1, 'NULL', x, y) for x, y in CALIBRATION] + [('NULL', q(i), x, y) for i in CALIBRATED for x, y in CALIBRATION]
    out.append(values('fuel_level_calibration', 'ur02_id, ur03_imei, hw_unit, litre', cal))
    out.append('COMMIT;')
    return '\n'.join(out)


def sql03():
    out = ['BEGIN;', 'TRUNCATE devices, gps_data, devices_data RESTART IDENTITY;']
    out.append(values('devices', 'device_imei, device_name, device_desc, reinit_status, online_status, auth_warning, '
                      'user_device_config, device_config',
                      [(q(d[0]), q(d[1]), q(d[2]), d[3], d[4], q(d[5]), q(d[6]), q(d[7])) for d in UR03]))
    out.append(values('devices_data', 'device_imei, fuel_consumption_on_100km',
                      [(q(d[0]), d[9]) for d in UR03 if d[9] is not None]))
    for d in UR03:
        if d[10] is not None:
            out.append(values('gps_data', 'device_imei, time_stamp, visible_points, gps_data',
                              [(q(d[0]), ts, v, b) for ts, v, b in rows(d[10], d[11], 6, alarm=d[12])]))
    out.append('COMMIT;')
    return '\n'.join(out)


def last_online(d):
    if d[10] is None:
        return 'NULL'
    end = max(day_starts(d[10], d[11])) + datetime.timedelta(seconds=samples(d[10])[1])
    return q(end.strftime('%Y-%m-%d %H:%M:%S'))


def sql03_v2():
    out = ['BEGIN;', 'TRUNCATE devices, user_devices, gps_data, fuel_level_calibration RESTART IDENTITY;']
    out.append(values('devices', 'imei, name, descr, reinit_status, online_status, auth_warning, user_config, '
                      'device_config, fw_version, last_online, fuel_consumption_on_100km',
                      [(q(d[0]), q(d[1]), q(d[2]), d[3], d[4], q(d[5]), q(d[6]), q(d[7]), q(d[8]), last_online(d),
                        'NULL' if d[9] is None else d[9]) for d in UR03]))
    for d in UR03:
        if d[10] is not None:
            out.append(values('gps_data', 'imei, time_stamp, visible_points, gps_data',
                              [(q(d[0]), ts, v, b) for ts, v, b in rows(d[10], d[11], 6, alarm=d[12])]))
    out.append(values('fuel_level_calibration', 'imei, hw_unit, litre',
                      [(q(i), x, y) for i in CALIBRATED for x, y in CALIBRATION]))
    out.append("UPDATE gpsd_state SET online = true, changed = now() AT TIME ZONE 'utc';")
    out.append('COMMIT;')
    # the accounts: made with the db-mgr functions, so they are what the program itself would make
    for user, pw, admin in ((TEST_USER, TEST_PASS, False), (ADMIN_USER, ADMIN_PASS, True)):
        out.append("SELECT db_mgr_create_user(%s, %s, -1) WHERE NOT EXISTS "
                   "(SELECT 1 FROM pg_roles WHERE rolname = %s);" % (q(user), q(pw), q(user)))
        out.append('SELECT db_mgr_set_user_password(%s, %s);' % (q(user), q(pw)))
        out.append('SELECT db_mgr_set_admin_pri(%s, %s);' % (q(user), 'true' if admin else 'false'))
    for d in UR03:
        for user in d[13]:
            out.append('SELECT db_mgr_add_device_to_user(%s, %s);' % (q(user), q(d[0])))
    return '\n'.join(out)


def psql_cmd(args, db):
    exe = os.environ.get('PGBIN') and os.path.join(os.environ['PGBIN'], 'psql')
    if not exe:
        found = sorted(glob.glob('/usr/lib/postgresql/*/bin/psql'), key=lambda p: int(p.split('/')[4]))
        exe = found[-1] if found else 'psql'
    return [exe, '-X', '-q', '-v', 'ON_ERROR_STOP=1', '-h', args.host, '-p', str(args.port), '-U', 'postgres', '-d', db]


def run_sql(args, db, sql):
    env = dict(os.environ, PGPASSWORD=args.password, PGOPTIONS='-c client_min_messages=warning')
    subprocess.run(psql_cmd(args, db), input=sql.encode(), env=env, check=True, stdout=subprocess.DEVNULL)


def feed(args):
    run_sql(args, 'pelmenia02', sql02())
    run_sql(args, 'pelmenia03', sql03())
    run_sql(args, 'pelmenia03_v2', sql03_v2())


def online(args):
    run_sql(args, 'pelmenia03_v2', "UPDATE gpsd_state SET online = %s, changed = now() AT TIME ZONE 'utc';"
            % ('true' if args.state == 'on' else 'false'))


def live(args):
    """the real-time device leaves the depot along the road to B, one frame per interval"""
    env = dict(os.environ, PGPASSWORD=args.password)
    procs = {db: subprocess.Popen(psql_cmd(args, db), stdin=subprocess.PIPE, env=env, stdout=subprocess.DEVNULL)
             for db in ('pelmenia03', 'pelmenia03_v2')}
    pts = [PLACES['A']] + ROUTES['AB'] + [PLACES['B']]
    leg, pos, fuel, imei = 0, 0.0, 40.0, q(REALTIME_IMEI)
    end = time.time() + (args.seconds if args.seconds is not None else 1e9)

    def send(db, sql):
        procs[db].stdin.write((sql + '\n').encode())
        procs[db].stdin.flush()

    send('pelmenia03_v2', "UPDATE gpsd_state SET online = true, changed = now() AT TIME ZONE 'utc';")
    n = 0
    while n < args.frames and time.time() < end:
        p, q2 = pts[leg], pts[leg + 1]
        f = min(1.0, pos / distance(p, q2))
        lat, lon = p[0] + (q2[0] - p[0]) * f, p[1] + (q2[1] - p[1]) * f
        head = math.atan2((q2[1] - p[1]) * math.cos(math.radians(p[0])), q2[0] - p[0])
        v = 12.0
        now = datetime.datetime.now(UTC)
        raw = pack(ur_time(now), lat, lon, 150.0, v * math.sin(head), v * math.cos(head), fuel_level(fuel), 1200, 0,
                   500, 13900, 14200, FUEL_SENSOR | GPS_ON | IGNITION | VISIBLE, 0, 0, 0)
        stamp = now.strftime("'%Y-%m-%d %H:%M:%S'")
        send('pelmenia03', 'INSERT INTO gps_data (device_imei, time_stamp, visible_points, gps_data) VALUES '
             '(%s, %d, 1, %s); UPDATE devices SET online_status = 1, reinit_status = 0, device_config = '
             'user_device_config WHERE device_imei = %s;' % (imei, ur_time(now), bytea(raw), imei))
        send('pelmenia03_v2', 'INSERT INTO gps_data (imei, time_stamp, visible_points, gps_data) VALUES '
             '(%s, %d, 1, %s); UPDATE devices SET online_status = 1, reinit_status = 0, device_config = user_config, '
             'last_online = %s WHERE imei = %s;' % (imei, ur_time(now), bytea(raw), stamp, imei))
        n += 1
        pos += v * args.interval
        fuel -= v * args.interval * 0.12 / 1000
        if pos >= distance(p, q2):
            pos, leg = 0.0, (leg + 1) % (len(pts) - 1)
        if n < args.frames and time.time() + args.interval < end:
            time.sleep(args.interval)
        elif n < args.frames:
            break
    for pr in procs.values():
        pr.stdin.close()
        if pr.wait():
            sys.exit('feeder: psql failed')
    print('live: %d frames for %s' % (n, REALTIME_IMEI))


def ini_path():
    base = os.environ.get('XDG_CONFIG_HOME') or os.path.join(os.path.expanduser('~'), '.config')
    return os.path.join(base, 'TORDEZO Security Systems', 'PELMENIA GPS Client', 'zaltedor.ini')


def write_ini(args):
    """sets the database keys of [common_settings] in zaltedor.ini, keeping every other line"""
    secure = lambda s: base64.b64encode(s.encode('utf-8')).decode('ascii')
    keys = {'db_server': args.host, 'db_port': str(args.port), 'db_user': 'postgres', 'db_pass': secure(args.password),
            'db_server2': args.host, 'db_port2': str(args.port), 'db_user2': args.user2, 'db_pass2': secure(args.pass2)}
    path = ini_path()
    os.makedirs(os.path.dirname(path), exist_ok=True)
    lines = open(path, encoding='utf-8', errors='surrogateescape').read().splitlines() if os.path.exists(path) else []
    section, start, end = None, None, len(lines)
    for i, line in enumerate(lines):
        s = line.strip()
        if s.startswith('[') and s.endswith(']'):
            if section == 'common_settings':
                end = i
                break
            section = s[1:-1].strip().lower()
            if section == 'common_settings':
                start = i
    if start is None:
        lines += ['[common_settings]']
        start, end = len(lines) - 1, len(lines)
    body = lines[start + 1:end]
    gap = bool(body) and not body[-1].strip() and end < len(lines)
    for k, v in keys.items():
        for j, line in enumerate(body):
            if '=' in line and line.split('=', 1)[0].strip().lower() == k:
                body[j] = '%s=%s' % (k, v)
                break
        else:
            while body and not body[-1].strip():
                body.pop()
            body.append('%s=%s' % (k, v))
    lines[start + 1:end] = body + [''] * (gap and bool(body[-1].strip()))
    with open(path, 'w', encoding='utf-8', errors='surrogateescape') as f:
        f.write('\n'.join(lines) + '\n')
    print('ini: %s' % path)


def describe(args):
    """the sample data, and the events read back from the frames of the canonical track"""
    print('UR-02 ids: %s' % ', '.join('%d %r' % (d[0], d[1]) for d in UR02))
    print('UR-03 IMEIs: %s' % ', '.join('%s %r' % (d[0], d[1]) for d in UR03))
    print('real-time %s, alarm %s; multi-user accounts %s/%s, %s/%s (admin)' % (
        REALTIME_IMEI, UR03[1][0], TEST_USER, TEST_PASS, ADMIN_USER, ADMIN_PASS))
    print('places %s; track variant k is shifted by +0.01k lat, +0.015k lon and starts 20k min later'
          ' (earlier on the recent day)' % PLACES)
    names = ('alarm', 'door DS1', 'DS2', 'engine stop', 'fuel sensor', 'gps on', 'RF', 'ignition', 'reset', 'visible')
    for start in day_starts(0, True):
        print('day from %s UTC (UR-02 id 1 and %s):' % (start.strftime('%Y-%m-%d %H:%M'), REALTIME_IMEI))
        prev = None
        for raw, _ in frames(start, 0, False, False):
            f = struct.unpack('<IffffffHHHHHHHBBB3x', raw)
            t = (UR_EPOCH + datetime.timedelta(seconds=f[0])).strftime('%H:%M:%S')
            ev = [] if prev else ['start']
            if prev:
                ev += ['%s %s' % (n, 'on' if f[13] >> b & 1 else 'off') for b, n in enumerate(names)
                       if b != 8 and (f[13] ^ prev[13]) >> b & 1]
                ev += ['GSM status %d' % f[15]] if f[15] != prev[15] else []
                ev += ['analog1 %d mV' % f[8]] if f[8] != prev[8] else []
                ev += ['fuel %+.0f units' % (f[7] - prev[7])] if abs(f[7] - prev[7]) > 2000 else []
            ev += ['reset (reason %d)' % f[16]] if f[13] & RESET else []
            if ev:
                print('  %s %.5f %.5f  %s' % (t, math.degrees(f[1]), math.degrees(f[2]), ', '.join(ev)))
            prev = f


def main():
    ap = argparse.ArgumentParser(description=__doc__.split('\n')[0])
    ap.add_argument('--host', default='127.0.0.1')
    ap.add_argument('--port', type=int, default=int(os.environ.get('PGPORT', 55432)))
    ap.add_argument('--password', default='postgres', help="postgres' password")
    sub = ap.add_subparsers(dest='cmd')
    sub.add_parser('feed')
    lv = sub.add_parser('live')
    lv.add_argument('--frames', type=int, default=60, help='stop after this many frames (60)')
    lv.add_argument('--seconds', type=float, help='stop after this many seconds')
    lv.add_argument('--interval', type=float, default=5.0, help='seconds between frames (5)')
    on = sub.add_parser('online')
    on.add_argument('state', choices=('on', 'off'))
    ini = sub.add_parser('ini')
    ini.add_argument('--user2', default=TEST_USER, help='multi-user account (db_user2)')
    ini.add_argument('--pass2', default=TEST_PASS)
    sub.add_parser('describe')
    args = ap.parse_args()
    {'feed': feed, None: feed, 'live': live, 'online': online, 'ini': write_ini, 'describe': describe}[args.cmd](args)


if __name__ == '__main__':
    main()
