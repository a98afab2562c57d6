-- 病历导航查询所用的表（DBAccess）
create schema MEDNA;
create schema MEDREC;
create schema COMM;

create table MEDNA.ILL_PART_INDEX (
    PATIENT_ID varchar,
    HOSPITAL_CODE varchar,
    PART_CODE varchar,
    ACT_CODE varchar,
    ACT_DATE_TIME timestamp,
    ACT_TOPIC varchar,
    ACT_INDEX_EX varchar
);

create table MEDNA.ILL_PART_ACT_CODE (
    ACT_CODE varchar,
    ACT_NAME varchar
);

create table MEDREC.PAT_ID_MAP (
    PATIENT_ID varchar,
    HOSPITAL_CODE varchar,
    PATIENT_LOCAL_ID varchar
);

create table COMM.HOSPITAL_INDEX (
    HOSPITAL_CODE varchar,
    HOSPITAL varchar,
    HOSPITAL_ALIAS varchar
);
