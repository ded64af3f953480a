-- Stand-in for the GPS server's database pelmenia02 (UR-02 devices): the tables that server owns and
-- fills, as the client reads them (see ../shared/SCHEMA.md). Loaded by start.sh into an empty
-- database pelmenia02; the feeder (feeder.py) plays the server's part and writes the rows.
CREATE TABLE db_version (version varchar NOT NULL);
INSERT INTO db_version VALUES ('1.0.0.0');

CREATE TABLE devices (
  device_id       integer PRIMARY KEY,
  device_name     varchar NOT NULL,
  device_desc     text,
  device_status   integer NOT NULL DEFAULT 0,          -- 0 autonomy, 1 in the LOS, 2 reception of navigation data
  device_settings varchar NOT NULL DEFAULT '60;0;0'    -- "log_interval;power_save 0/1;memory_save 0/1"
);

CREATE TABLE gps_data (
  id         bigserial PRIMARY KEY,
  device_id  integer NOT NULL,
  time_stamp bigint  NOT NULL,                          -- UR time of the first frame
  gps_data   bytea                                      -- packed 48-byte frames (gps_data_frame.cs)
);
CREATE INDEX ON gps_data (device_id, time_stamp);

CREATE TABLE devices_data (device_id integer PRIMARY KEY, fuel_consumption_on_100km real);

CREATE TABLE command_list (id serial PRIMARY KEY, command varchar NOT NULL, uid varchar NOT NULL, data varchar NOT NULL DEFAULT '');

CREATE TABLE answer_list (answer varchar NOT NULL, uid varchar NOT NULL, data varchar);
