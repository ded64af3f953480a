-- Stand-in for the GPS server's database pelmenia03_v2 (UR-03 devices, multi-user mode and the
-- db-mgr mode). The client sees only the views and functions below (see ../shared/SCHEMA.md);
-- the tables behind them are this stand-in's own. Loaded by start.sh into an empty database
-- pelmenia03_v2 as the superuser; the feeder (feeder.py) writes devices, frames and assignments.
--
-- Accounts are real login roles. Every account made by db_mgr_create_user is a member of
-- pelmenia_user; the admin privilege (db_mgr_get_admin_pri / db_mgr_set_admin_pri) is membership
-- in pelmenia_admin, which alone may use the db_mgr_* views and functions (superusers always may).
-- A superuser sees every device; any other account sees the devices assigned to it.
-- The user_* and db_mgr_* functions run as their owner (SECURITY DEFINER) and take the calling
-- account from session_user. Changes of a device, of its frames or of an assignment are
-- signalled with NOTIFY on the channel 'n' || md5(account name) of every account that sees it.

DO $$
BEGIN
  IF NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = 'pelmenia_user') THEN
    CREATE ROLE pelmenia_user NOLOGIN;
  END IF;
  IF NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = 'pelmenia_admin') THEN
    CREATE ROLE pelmenia_admin NOLOGIN;
  END IF;
END $$;

-- the GPS server's state: the feeder sets online while it runs
CREATE TABLE gpsd_state (
  id      integer PRIMARY KEY CHECK (id = 1),
  online  boolean NOT NULL,
  changed timestamp NOT NULL DEFAULT (now() AT TIME ZONE 'utc')
);
INSERT INTO gpsd_state (id, online) VALUES (1, false);

CREATE TABLE devices (
  imei            varchar(15) PRIMARY KEY CHECK (imei ~ '^[0-9]{15}$'),
  name            text NOT NULL DEFAULT '',
  descr           text NOT NULL DEFAULT '',
  reinit_status   integer NOT NULL DEFAULT 0,          -- 1 = reinit requested
  online_status   integer NOT NULL DEFAULT 0,
  auth_warning    text NOT NULL DEFAULT '',
  user_config     text NOT NULL DEFAULT '',            -- Ur03DeviceConfig string asked for by the user
  device_config   text NOT NULL DEFAULT '',            -- Ur03DeviceConfig string reported by the device
  fw_version      text NOT NULL DEFAULT '',
  last_online     timestamp,                           -- UTC
  fuel_consumption_on_100km real
);

CREATE TABLE user_devices (
  user_name name NOT NULL,
  imei      varchar(15) NOT NULL REFERENCES devices ON DELETE CASCADE,
  PRIMARY KEY (user_name, imei)
);

CREATE TABLE gps_data (
  id             bigserial PRIMARY KEY,
  imei           varchar(15) NOT NULL REFERENCES devices ON DELETE CASCADE,
  time_stamp     bigint NOT NULL,                      -- UR time of the first frame
  visible_points integer NOT NULL DEFAULT 0,           -- visible frames in this row
  gps_data       bytea                                 -- packed 48-byte frames (gps_data_frame.cs)
);
CREATE INDEX ON gps_data (imei, time_stamp);

CREATE TABLE fuel_level_calibration (
  imei    varchar(15) NOT NULL REFERENCES devices ON DELETE CASCADE,
  hw_unit integer NOT NULL,
  litre   integer NOT NULL
);
CREATE INDEX ON fuel_level_calibration (imei, hw_unit);

-- helpers ------------------------------------------------------------------------------------

CREATE FUNCTION gpsd_is_superuser(p_user name) RETURNS boolean
LANGUAGE sql STABLE AS $$
  SELECT coalesce((SELECT rolsuper FROM pg_roles WHERE rolname = p_user), false)
$$;

CREATE FUNCTION gpsd_has_device(p_user name, p_imei varchar) RETURNS boolean
LANGUAGE sql STABLE SECURITY DEFINER SET search_path = public, pg_catalog AS $$
  SELECT EXISTS (SELECT 1 FROM devices WHERE imei = p_imei)
     AND (gpsd_is_superuser(p_user)
          OR EXISTS (SELECT 1 FROM user_devices WHERE user_name = p_user AND imei = p_imei))
$$;

-- raises unless the calling account sees the device
CREATE FUNCTION gpsd_check_device(p_imei varchar) RETURNS void
LANGUAGE plpgsql STABLE SECURITY DEFINER SET search_path = public, pg_catalog AS $$
BEGIN
  IF NOT gpsd_has_device(session_user, p_imei) THEN
    RAISE EXCEPTION 'device % is not available to user %', p_imei, session_user
      USING ERRCODE = 'insufficient_privilege';
  END IF;
END $$;

-- raises unless p_user is an account db-mgr may manage: a login role that is a superuser or a
-- member of pelmenia_user; superuser accounts only by a superuser
CREATE FUNCTION gpsd_check_account(p_user name) RETURNS void
LANGUAGE plpgsql STABLE SECURITY DEFINER SET search_path = public, pg_catalog AS $$
BEGIN
  IF NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = p_user AND rolcanlogin
                 AND (rolsuper OR pg_has_role(oid, 'pelmenia_user', 'MEMBER'))) THEN
    RAISE EXCEPTION 'user % does not exist', p_user USING ERRCODE = 'undefined_object';
  END IF;
  IF gpsd_is_superuser(p_user) AND NOT gpsd_is_superuser(session_user) THEN
    RAISE EXCEPTION 'only a superuser may change the superuser %', p_user
      USING ERRCODE = 'insufficient_privilege';
  END IF;
END $$;

CREATE FUNCTION gpsd_notify_device(p_imei varchar) RETURNS void
LANGUAGE plpgsql AS $$
DECLARE
  r text;
BEGIN
  FOR r IN SELECT user_name::text FROM user_devices WHERE imei = p_imei
           UNION SELECT rolname::text FROM pg_roles WHERE rolsuper AND rolcanlogin
  LOOP
    PERFORM pg_notify('n' || md5(r), '');
  END LOOP;
END $$;

CREATE FUNCTION gpsd_devices_changed() RETURNS trigger
LANGUAGE plpgsql AS $$
BEGIN
  IF TG_OP = 'DELETE' THEN
    PERFORM gpsd_notify_device(OLD.imei);
  ELSE
    PERFORM gpsd_notify_device(NEW.imei);
  END IF;
  RETURN OLD;  -- NULL would cancel the BEFORE DELETE (the AFTER triggers ignore it)
END $$;

CREATE FUNCTION gpsd_user_devices_changed() RETURNS trigger
LANGUAGE plpgsql AS $$
BEGIN
  IF TG_OP <> 'INSERT' THEN
    PERFORM pg_notify('n' || md5(OLD.user_name::text), '');
  END IF;
  IF TG_OP <> 'DELETE' THEN
    PERFORM pg_notify('n' || md5(NEW.user_name::text), '');
  END IF;
  RETURN NULL;
END $$;

-- a deleted device is signalled by BEFORE DELETE, while its assignments still exist
CREATE TRIGGER devices_deleted BEFORE DELETE ON devices
  FOR EACH ROW EXECUTE FUNCTION gpsd_devices_changed();
CREATE TRIGGER devices_changed AFTER INSERT OR UPDATE ON devices
  FOR EACH ROW EXECUTE FUNCTION gpsd_devices_changed();
CREATE TRIGGER user_devices_changed AFTER INSERT OR UPDATE OR DELETE ON user_devices
  FOR EACH ROW EXECUTE FUNCTION gpsd_user_devices_changed();
CREATE TRIGGER gps_data_added AFTER INSERT ON gps_data
  FOR EACH ROW EXECUTE FUNCTION gpsd_devices_changed();

-- what every account may call -------------------------------------------------------------

CREATE FUNCTION is_gpsd_online() RETURNS boolean
LANGUAGE sql STABLE SECURITY DEFINER SET search_path = public, pg_catalog AS $$
  SELECT coalesce((SELECT online FROM gpsd_state WHERE id = 1), false)
$$;

CREATE VIEW user_device_list AS
  SELECT d.imei::text AS imei, d.reinit_status AS reinit, d.online_status AS online, d.auth_warning,
         d.user_config, d.device_config, d.name, d.fw_version, d.last_online
    FROM devices d
   WHERE (SELECT rolsuper FROM pg_roles WHERE rolname = session_user)
      OR d.imei IN (SELECT u.imei FROM user_devices u WHERE u.user_name = session_user)
   ORDER BY d.name, d.imei;

CREATE FUNCTION user_device_exist(p_imei varchar) RETURNS boolean
LANGUAGE sql STABLE SECURITY DEFINER SET search_path = public, pg_catalog AS $$
  SELECT gpsd_has_device(session_user, p_imei)
$$;

CREATE FUNCTION user_get_device_desc(p_imei varchar) RETURNS text
LANGUAGE sql STABLE SECURITY DEFINER SET search_path = public, pg_catalog AS $$
  SELECT descr FROM devices WHERE imei = p_imei AND gpsd_has_device(session_user, p_imei)
$$;

CREATE FUNCTION user_set_device_name(p_imei varchar, p_name text) RETURNS void
LANGUAGE plpgsql SECURITY DEFINER SET search_path = public, pg_catalog AS $$
BEGIN
  PERFORM gpsd_check_device(p_imei);
  UPDATE devices SET name = coalesce(p_name, '') WHERE imei = p_imei;
END $$;

CREATE FUNCTION user_set_device_desc(p_imei varchar, p_desc text) RETURNS void
LANGUAGE plpgsql SECURITY DEFINER SET search_path = public, pg_catalog AS $$
BEGIN
  PERFORM gpsd_check_device(p_imei);
  UPDATE devices SET descr = coalesce(p_desc, '') WHERE imei = p_imei;
END $$;

-- a superuser deletes the device with its data; any other account drops it from its own list
CREATE FUNCTION user_delete_device(p_imei varchar) RETURNS void
LANGUAGE plpgsql SECURITY DEFINER SET search_path = public, pg_catalog AS $$
BEGIN
  PERFORM gpsd_check_device(p_imei);
  IF gpsd_is_superuser(session_user) THEN
    DELETE FROM devices WHERE imei = p_imei;
  ELSE
    DELETE FROM user_devices WHERE user_name = session_user AND imei = p_imei;
  END IF;
END $$;

CREATE FUNCTION user_get_gps_data(p_imei varchar, p_begin bigint, p_end bigint) RETURNS SETOF bytea
LANGUAGE plpgsql STABLE SECURITY DEFINER SET search_path = public, pg_catalog AS $$
BEGIN
  IF gpsd_has_device(session_user, p_imei) THEN
    RETURN QUERY SELECT g.gps_data FROM gps_data g
                  WHERE g.imei = p_imei AND g.time_stamp >= p_begin AND g.time_stamp <= p_end
                  ORDER BY g.id;
  END IF;
END $$;

CREATE FUNCTION user_get_last_visible_gps_records(p_imei varchar, p_count integer) RETURNS SETOF bytea
LANGUAGE plpgsql STABLE SECURITY DEFINER SET search_path = public, pg_catalog AS $$
BEGIN
  IF gpsd_has_device(session_user, p_imei) THEN
    RETURN QUERY SELECT s.gps_data FROM
                   (SELECT g.id, g.gps_data FROM gps_data g
                     WHERE g.imei = p_imei AND g.visible_points <> 0
                     ORDER BY g.id DESC LIMIT p_count) s
                  ORDER BY s.id;
  END IF;
END $$;

CREATE FUNCTION user_get_fuel_consumption(p_imei varchar) RETURNS real
LANGUAGE sql STABLE SECURITY DEFINER SET search_path = public, pg_catalog AS $$
  SELECT fuel_consumption_on_100km FROM devices WHERE imei = p_imei AND gpsd_has_device(session_user, p_imei)
$$;

CREATE FUNCTION user_set_fuel_consumption(p_imei varchar, p_fuel real) RETURNS void
LANGUAGE plpgsql SECURITY DEFINER SET search_path = public, pg_catalog AS $$
BEGIN
  PERFORM gpsd_check_device(p_imei);
  UPDATE devices SET fuel_consumption_on_100km = p_fuel WHERE imei = p_imei;
END $$;

CREATE FUNCTION user_get_device_config(p_imei varchar) RETURNS text
LANGUAGE sql STABLE SECURITY DEFINER SET search_path = public, pg_catalog AS $$
  SELECT user_config FROM devices WHERE imei = p_imei AND gpsd_has_device(session_user, p_imei)
$$;

CREATE FUNCTION user_set_device_config(p_imei varchar, p_config text) RETURNS void
LANGUAGE plpgsql SECURITY DEFINER SET search_path = public, pg_catalog AS $$
BEGIN
  PERFORM gpsd_check_device(p_imei);
  UPDATE devices SET user_config = coalesce(p_config, '') WHERE imei = p_imei;
END $$;

CREATE FUNCTION user_reinit_device(p_imei varchar) RETURNS void
LANGUAGE plpgsql SECURITY DEFINER SET search_path = public, pg_catalog AS $$
BEGIN
  PERFORM gpsd_check_device(p_imei);
  UPDATE devices SET reinit_status = 1 WHERE imei = p_imei;
END $$;

CREATE FUNCTION user_get_cal_tbl() RETURNS TABLE (imei text, hw_unit integer, litre integer)
LANGUAGE sql STABLE SECURITY DEFINER SET search_path = public, pg_catalog AS $$
  SELECT c.imei::text, c.hw_unit, max(c.litre) FROM fuel_level_calibration c
   WHERE gpsd_has_device(session_user, c.imei)
   GROUP BY c.imei, c.hw_unit ORDER BY c.imei, c.hw_unit
$$;

CREATE FUNCTION user_get_cal_data(p_imei text) RETURNS TABLE (hw_unit integer, litre integer)
LANGUAGE sql STABLE SECURITY DEFINER SET search_path = public, pg_catalog AS $$
  SELECT c.hw_unit, c.litre FROM fuel_level_calibration c
   WHERE c.imei = p_imei AND gpsd_has_device(session_user, p_imei)
   ORDER BY c.hw_unit
$$;

CREATE FUNCTION user_clr_cal_data(p_imei text) RETURNS void
LANGUAGE plpgsql SECURITY DEFINER SET search_path = public, pg_catalog AS $$
BEGIN
  PERFORM gpsd_check_device(p_imei);
  DELETE FROM fuel_level_calibration WHERE imei = p_imei;
END $$;

CREATE FUNCTION user_add_cal_rec(p_imei text, p_hw_unit integer, p_litre integer) RETURNS void
LANGUAGE plpgsql SECURITY DEFINER SET search_path = public, pg_catalog AS $$
BEGIN
  PERFORM gpsd_check_device(p_imei);
  INSERT INTO fuel_level_calibration (imei, hw_unit, litre) VALUES (p_imei, p_hw_unit, p_litre);
END $$;

-- db-mgr: superusers and members of pelmenia_admin ----------------------------------------

CREATE VIEW db_mgr_user_list AS
  SELECT rolname::text AS user_name FROM pg_roles
   WHERE rolcanlogin AND (rolsuper OR pg_has_role(oid, 'pelmenia_user', 'MEMBER'))
   ORDER BY rolname;

CREATE VIEW db_mgr_device_list AS
  SELECT d.imei::text AS imei, d.reinit_status AS reinit, d.online_status AS online, d.auth_warning,
         d.user_config AS usr_cfg, d.device_config AS dev_cfg, d.name, d.descr AS "desc",
         d.fw_version, d.last_online
    FROM devices d ORDER BY d.name, d.imei;

CREATE FUNCTION db_mgr_get_user_device_list(p_user name)
RETURNS TABLE (imei text, reinit integer, online integer, auth_warning text, usr_cfg text, dev_cfg text,
               name text, "desc" text, fw_version text, last_online timestamp)
LANGUAGE sql STABLE SECURITY DEFINER SET search_path = public, pg_catalog AS $$
  SELECT d.imei::text, d.reinit_status, d.online_status, d.auth_warning, d.user_config, d.device_config,
         d.name, d.descr, d.fw_version, d.last_online
    FROM devices d WHERE gpsd_has_device(p_user, d.imei) ORDER BY d.name, d.imei
$$;

CREATE FUNCTION db_mgr_create_user(p_user name, p_password text, p_conn_limit integer) RETURNS void
LANGUAGE plpgsql SECURITY DEFINER SET search_path = public, pg_catalog AS $$
BEGIN
  EXECUTE format('CREATE ROLE %I LOGIN PASSWORD %L CONNECTION LIMIT %s IN ROLE pelmenia_user',
                 p_user, p_password, p_conn_limit);
END $$;

CREATE FUNCTION db_mgr_delete_user(p_user name) RETURNS void
LANGUAGE plpgsql SECURITY DEFINER SET search_path = public, pg_catalog AS $$
BEGIN
  PERFORM gpsd_check_account(p_user);
  IF gpsd_is_superuser(p_user) THEN
    RAISE EXCEPTION 'the superuser % cannot be deleted', p_user USING ERRCODE = 'insufficient_privilege';
  END IF;
  DELETE FROM user_devices WHERE user_name = p_user;
  EXECUTE format('DROP ROLE %I', p_user);
END $$;

CREATE FUNCTION db_mgr_add_device_to_user(p_user name, p_imei varchar) RETURNS void
LANGUAGE plpgsql SECURITY DEFINER SET search_path = public, pg_catalog AS $$
BEGIN
  PERFORM gpsd_check_account(p_user);
  IF NOT EXISTS (SELECT 1 FROM devices WHERE imei = p_imei) THEN
    RAISE EXCEPTION 'device % does not exist', p_imei USING ERRCODE = 'no_data_found';
  END IF;
  INSERT INTO user_devices (user_name, imei) VALUES (p_user, p_imei) ON CONFLICT DO NOTHING;
END $$;

CREATE FUNCTION db_mgr_delete_device_from_user(p_user name, p_imei varchar) RETURNS void
LANGUAGE plpgsql SECURITY DEFINER SET search_path = public, pg_catalog AS $$
BEGIN
  DELETE FROM user_devices WHERE user_name = p_user AND imei = p_imei;
END $$;

CREATE FUNCTION db_mgr_set_user_password(p_user name, p_password text) RETURNS void
LANGUAGE plpgsql SECURITY DEFINER SET search_path = public, pg_catalog AS $$
BEGIN
  PERFORM gpsd_check_account(p_user);
  EXECUTE format('ALTER ROLE %I PASSWORD %L', p_user, p_password);
END $$;

CREATE FUNCTION db_mgr_get_user_conn_limit(p_user name) RETURNS integer
LANGUAGE sql STABLE SECURITY DEFINER SET search_path = public, pg_catalog AS $$
  SELECT rolconnlimit FROM pg_roles WHERE rolname = p_user
$$;

CREATE FUNCTION db_mgr_set_user_conn_limit(p_user name, p_conn_limit integer) RETURNS void
LANGUAGE plpgsql SECURITY DEFINER SET search_path = public, pg_catalog AS $$
BEGIN
  PERFORM gpsd_check_account(p_user);
  EXECUTE format('ALTER ROLE %I CONNECTION LIMIT %s', p_user, p_conn_limit);
END $$;

CREATE FUNCTION db_mgr_get_admin_pri(p_user name) RETURNS boolean
LANGUAGE sql STABLE SECURITY DEFINER SET search_path = public, pg_catalog AS $$
  SELECT rolsuper OR pg_has_role(oid, 'pelmenia_admin', 'MEMBER') FROM pg_roles WHERE rolname = p_user
$$;

CREATE FUNCTION db_mgr_set_admin_pri(p_user name, p_admin boolean) RETURNS void
LANGUAGE plpgsql SECURITY DEFINER SET search_path = public, pg_catalog AS $$
BEGIN
  PERFORM gpsd_check_account(p_user);
  IF p_admin THEN
    EXECUTE format('GRANT pelmenia_admin TO %I', p_user);
  ELSIF EXISTS (SELECT 1 FROM pg_auth_members m JOIN pg_roles a ON a.oid = m.roleid JOIN pg_roles u ON u.oid = m.member
                WHERE a.rolname = 'pelmenia_admin' AND u.rolname = p_user) THEN
    EXECUTE format('REVOKE pelmenia_admin FROM %I', p_user);
  END IF;
END $$;

-- privileges: the tables stay the owner's; user_* for every account, db_mgr_* for admins
REVOKE ALL ON ALL TABLES IN SCHEMA public FROM PUBLIC;
GRANT SELECT ON user_device_list TO PUBLIC;
GRANT SELECT ON db_mgr_user_list, db_mgr_device_list TO pelmenia_admin;
REVOKE EXECUTE ON FUNCTION gpsd_check_account(name), gpsd_notify_device(varchar),
  db_mgr_get_user_device_list(name), db_mgr_create_user(name, text, integer),
  db_mgr_delete_user(name), db_mgr_add_device_to_user(name, varchar),
  db_mgr_delete_device_from_user(name, varchar), db_mgr_set_user_password(name, text),
  db_mgr_get_user_conn_limit(name), db_mgr_set_user_conn_limit(name, integer),
  db_mgr_get_admin_pri(name), db_mgr_set_admin_pri(name, boolean) FROM PUBLIC;
GRANT EXECUTE ON FUNCTION db_mgr_get_user_device_list(name), db_mgr_create_user(name, text, integer),
  db_mgr_delete_user(name), db_mgr_add_device_to_user(name, varchar),
  db_mgr_delete_device_from_user(name, varchar), db_mgr_set_user_password(name, text),
  db_mgr_get_user_conn_limit(name), db_mgr_set_user_conn_limit(name, integer),
  db_mgr_get_admin_pri(name), db_mgr_set_admin_pri(name, boolean) TO pelmenia_admin;
