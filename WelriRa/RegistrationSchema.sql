-- The registration server's database, its login and its tables.
-- Load it as the server's root: mariadb < RegistrationSchema.sql
CREATE DATABASE IF NOT EXISTS WelriRa;
CREATE USER IF NOT EXISTS 'welrira'@'localhost' IDENTIFIED BY 'welrira';
CREATE USER IF NOT EXISTS 'welrira'@'127.0.0.1' IDENTIFIED BY 'welrira';
GRANT SELECT, INSERT, UPDATE, DELETE ON WelriRa.* TO 'welrira'@'localhost', 'welrira'@'127.0.0.1';
USE WelriRa;

CREATE TABLE IF NOT EXISTS Systems (
    System_ID VARCHAR(64) NOT NULL PRIMARY KEY,
    System_Name VARCHAR(255),
    Confirmed TINYINT UNSIGNED NOT NULL DEFAULT 0,
    CPU_ID VARCHAR(255),
    BIOS_ID VARCHAR(255),
    HDD_ID VARCHAR(255),
    MOBO_ID VARCHAR(255),
    VGA_ID VARCHAR(255),
    MAC_ID VARCHAR(255)
);

CREATE TABLE IF NOT EXISTS Users (
    User_ID VARCHAR(64) NOT NULL PRIMARY KEY,
    User_Name VARCHAR(255),
    User_Company VARCHAR(255),
    User_Email VARCHAR(255),
    User_Phone VARCHAR(255)
);

CREATE TABLE IF NOT EXISTS Software (
    System_ID VARCHAR(64) NOT NULL,
    Software_ID VARCHAR(64) NOT NULL,
    Software_Name VARCHAR(255),
    Software_Trials BIGINT UNSIGNED,
    Software_Trials_Run BIGINT UNSIGNED,
    Software_State VARCHAR(16),
    First_Run_Date DATETIME,
    PRIMARY KEY (System_ID, Software_ID)
);
