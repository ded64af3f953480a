-- Stand-in for the GPS server's database pelmenia03 (UR-03 devices, single-user mode): the tables
-- that server owns and fills, as the client reads them (see ../shared/SCHEMA.md). Loaded by
-- start.sh into an empty database pelmenia03; the feeder (feeder.py) writes the rows.
CREATE TABLE db_version (version varchar NOT NULL);
INSERT INTO db_version VALUES ('1.0.0.0');

CREATE TABLE devices (
  id                 serial PRIMARY KEY,
  device_imei        varchar(15) NOT NULL UNIQUE,
  device_name        varchar NOT NULL DEFAULT '',
  device_desc        text,
  reinit_status      integer NOT NULL DEFAULT 0,        -- 1 = reinit requested
  online_status      integer NOT NULL DEFAULT 0,
  auth_warning       varchar NOT NULL DEFAULT '',       -- non-empty: warning shown
  user_device_config varchar NOT NULL DEFAULT '',       -- config asked for by the user
  device_config      varchar NOT NULL DEFAULT ''        -- config reported by the device
);

CREATE TABLE gps_data (
  id             bigserial PRIMARY KEY,
  device_imei    varchar(15) NOT NULL,
  time_stamp     bigint NOT NULL,                       -- UR time of the first frame
  visible_points integer NOT NULL DEFAULT 0,            -- visible frames in this row
  gps_data       bytea                                  -- packed 48-byte frames (gps_data_frame.cs)
);
CREATE INDEX ON gps_data (device_imei, time_stamp);

CREATE TABLE devices_data (device_imei varchar(15) PRIMARY KEY, fuel_consumption_on_100km real);
