-- Schema of the RT database (hestiaplusdb), run as one command at every start; safe to run again.
-- The day tables of data collection ("<yyyyMMdd>.RT") are created by the program itself.

-- one row per recipe run (ProcessRecorder), read back by DataLogManager
CREATE TABLE IF NOT EXISTS "RecipeRunHistory"
(
    "RecipeRunGuid" text,
    "UserDefinedId" text,
    "ProcessIn" text,
    "ProcessBeginTime" timestamp,
    "ProcessEndTime" timestamp,
    "Description" text,
    "RecipeName" text,
    "SusceptorStatus" text,
    "SusceptorId" text
);

-- the step records of a run; SusceptorId holds the RecipeRunGuid
CREATE TABLE IF NOT EXISTS "SusceptorData"
(
    "Time" timestamp,
    "SusceptorId" text,
    "ItemType" text,
    "ItemData" text,
    "ItemRemark" text
);

-- the event log (EventManager), queried through EV.QueryDBEvent
CREATE TABLE IF NOT EXISTS "EventData"
(
    "Id" serial PRIMARY KEY,
    "OccuringTime" timestamp,
    "Source" text,
    "EventEnum" text,
    "Description" text,
    "Level" text,
    "Type" text
);
