-- The club database, in its plainest form: only the tables and columns that
-- src/API/MySqlExchange.cs reads.
CREATE DATABASE IF NOT EXISTS asta;
USE asta;

CREATE TABLE IF NOT EXISTS compstate (
  mac VARCHAR(32) NOT NULL,
  PacketsTimeID INT NULL,
  PriceListID INT NULL,
  BlockTimeID INT NULL
);

CREATE TABLE IF NOT EXISTS price_list_packet (
  id INT NOT NULL PRIMARY KEY,
  PacketName VARCHAR(255) NOT NULL,
  Enable TINYINT NOT NULL
);

CREATE TABLE IF NOT EXISTS price_list_open_main (
  id INT NOT NULL PRIMARY KEY,
  DateTimeTrackID INT NOT NULL,
  Enable TINYINT NOT NULL
);

CREATE TABLE IF NOT EXISTS price_list_open_date_time_tracks (
  Category INT NOT NULL,
  PriceListResID INT NOT NULL
);

CREATE TABLE IF NOT EXISTS price_list_open_res (
  idRES INT NOT NULL PRIMARY KEY,
  PriceName VARCHAR(255) NOT NULL
);

CREATE TABLE IF NOT EXISTS price_list_block_main (
  id INT NOT NULL PRIMARY KEY,
  DateTimeTrackID INT NOT NULL,
  Enable TINYINT NOT NULL
);

CREATE TABLE IF NOT EXISTS price_list_block_date_time_tracks (
  Category INT NOT NULL,
  PriceListResID INT NOT NULL
);

CREATE TABLE IF NOT EXISTS price_list_block_res (
  idRES INT NOT NULL PRIMARY KEY,
  PriceName VARCHAR(255) NOT NULL
);
