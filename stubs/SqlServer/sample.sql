-- Sample database for the SQL Server stand-in: the schema and a few rows of every table that its
-- procedures read. Geometry and geography columns hold well-known text (longitude latitude).

CREATE TABLE tl10Layers10 (layerid INT, layerprefix NVARCHAR, layername NVARCHAR, layerabbr NVARCHAR,
    layersource NVARCHAR, layerYear NVARCHAR, totalshapes INT, zoommax INT, zoommin INT,
    defaultstrokecolor NVARCHAR, defaultfillcolor NVARCHAR, isConfigLayer BIT, isGraphLayer BIT,
    isFindLayer BIT, isStoreInMemory BIT, isBuildLayer BIT, districtBuildIndex INT, displayOrder INT,
    displayDictionaryID INT);
INSERT INTO tl10Layers10 VALUES
    (1, 'tl10county10', 'counties', 'CNTY', 'TIGER/Line 2010', '2010', 3, 10, 5, 'BLACK', 'TRANSPARENT', 1, 1, 1, 1, 1, 1, 1, 1),
    (2, 'tl10tract10', 'tracts', 'TRCT', 'TIGER/Line 2010', '2010', 2, 14, 9, 'GRAY', 'TRANSPARENT', 0, 0, 1, 0, 1, NULL, NULL, NULL);

CREATE TABLE tl10DistrictPlanTypes10 (DistrictPlanTypeID NVARCHAR, DistrictCategory NVARCHAR,
    DisplayName NVARCHAR, Description NVARCHAR, DistrictCount INT);
INSERT INTO tl10DistrictPlanTypes10 VALUES
    ('CD', 'Congress', 'Congressional', 'U.S. House districts', 36),
    ('SS', 'Legislature', 'State Senate', 'State senate districts', 31);

CREATE TABLE tl10county10Dictionary (dictionaryID INT, fieldName NVARCHAR, dataSource NVARCHAR,
    dataType NVARCHAR, detailDesc NVARCHAR, isDisplay BIT);
INSERT INTO tl10county10Dictionary VALUES
    (1, 'NAME', 'TIGER', 'text', 'County name', 1),
    (2, 'POP100', 'SF1', 'int', 'Total population', 1),
    (3, 'VAP', 'SF1', 'int', 'Voting age population', 0);
CREATE TABLE tl10tract10Dictionary (dictionaryID INT, fieldName NVARCHAR, dataSource NVARCHAR,
    dataType NVARCHAR, detailDesc NVARCHAR, isDisplay BIT);
INSERT INTO tl10tract10Dictionary VALUES
    (1, 'NAME', 'TIGER', 'text', 'Tract name', 1),
    (2, 'POP100', 'SF1', 'int', 'Total population', 1);
CREATE TABLE tl10hwy10Dictionary (dictionaryID INT, fieldName NVARCHAR, dataSource NVARCHAR,
    dataType NVARCHAR, detailDesc NVARCHAR, isDisplay BIT);
INSERT INTO tl10hwy10Dictionary VALUES (1, 'FULLNAME', 'TIGER', 'text', 'Highway name', 1);
CREATE TABLE tl10Expressways10Dictionary (dictionaryID INT, fieldName NVARCHAR, dataSource NVARCHAR,
    dataType NVARCHAR, detailDesc NVARCHAR, isDisplay BIT);
INSERT INTO tl10Expressways10Dictionary VALUES (1, 'FULLNAME', 'TIGER', 'text', 'Expressway name', 1);
CREATE TABLE tl10shoreline10Dictionary (dictionaryID INT, fieldName NVARCHAR, dataSource NVARCHAR,
    dataType NVARCHAR, detailDesc NVARCHAR, isDisplay BIT);
INSERT INTO tl10shoreline10Dictionary VALUES (1, 'NAME', 'TIGER', 'text', 'Water body name', 1);

CREATE TABLE tl10county10Regions (regionID INT, name NVARCHAR, centerLngX FLOAT, centerLatY FLOAT,
    mapGeom GEOMETRY, latYmax FLOAT, lngXmax FLOAT, latYmin FLOAT, lngXmin FLOAT);
INSERT INTO tl10county10Regions VALUES
    (1, 'Travis', -97.5, 30.5, 'POLYGON ((-98 30, -97.5 30, -97 30, -97 31, -98 31, -98 30))', 31, -97, 30, -98),
    (2, 'Williamson', -97.5, 31.5, 'POLYGON ((-98 31, -97 31, -97 32, -97.5 32, -98 32, -98 31))', 32, -97, 31, -98),
    (3, 'Bastrop', -96.5, 30.5, 'POLYGON ((-97 30, -96 30, -96 31, -96.5 31, -97 31, -97 30))', 31, -96, 30, -97);
CREATE TABLE tl10county10RegionsSmp (regionID INT, name NVARCHAR, centerLngX FLOAT, centerLatY FLOAT,
    mapGeom GEOMETRY, latYmax FLOAT, lngXmax FLOAT, latYmin FLOAT, lngXmin FLOAT);
INSERT INTO tl10county10RegionsSmp VALUES
    (1, 'Travis', -97.5, 30.5, 'POLYGON ((-98 30, -97 30, -97 31, -98 31, -98 30))', 31, -97, 30, -98),
    (2, 'Williamson', -97.5, 31.5, 'POLYGON ((-98 31, -97 31, -97 32, -98 32, -98 31))', 32, -97, 31, -98),
    (3, 'Bastrop', -96.5, 30.5, 'POLYGON ((-97 30, -96 30, -96 31, -97 31, -97 30))', 31, -96, 30, -97);
CREATE TABLE tl10tract10Regions (regionID INT, centerLngX FLOAT, centerLatY FLOAT, mapGeom GEOMETRY,
    latYmax FLOAT, lngXmax FLOAT, latYmin FLOAT, lngXmin FLOAT);
INSERT INTO tl10tract10Regions VALUES
    (101, -97.75, 30.25, 'POLYGON ((-98 30, -97.5 30, -97.5 30.5, -98 30.5, -98 30))', 30.5, -97.5, 30, -98),
    (102, -97.25, 30.25, 'POLYGON ((-97.5 30, -97 30, -97 30.5, -97.5 30.5, -97.5 30))', 30.5, -97, 30, -97.5);

-- One data value of a region of layerID, from dictionary entry dictionaryID of layer sourceLayerID.
CREATE TABLE tl10RegionData10 (layerID INT, regionID INT, sourceLayerID INT, dictionaryID INT, dataValue NVARCHAR);
INSERT INTO tl10RegionData10 VALUES
    (1, 1, 1, 1, 'Travis'), (1, 1, 1, 2, 1024266), (1, 1, 1, 3, 787421),
    (1, 2, 1, 1, 'Williamson'), (1, 2, 1, 2, 422679), (1, 2, 1, 3, 298730),
    (1, 3, 1, 1, 'Bastrop'), (1, 3, 1, 2, 74171), (1, 3, 1, 3, 55560),
    (1, 1, 2, 2, 8000),
    (2, 101, 2, 1, 'Tract 101'), (2, 101, 2, 2, 5000),
    (2, 102, 2, 1, 'Tract 102'), (2, 102, 2, 2, 3000);

CREATE TABLE tl10ACSReportDefinition10 (detailDesc NVARCHAR, dictionaryID INT, tblid NVARCHAR,
    header NVARCHAR, level INT, parentDictionaryID INT, stateWide NVARCHAR, stateWidePercent NVARCHAR,
    subject_area NVARCHAR);
INSERT INTO tl10ACSReportDefinition10 VALUES
    ('Total population', 501, 'B01003', 'Population', 1, 0, '25145561', '100.0', 'People'),
    ('Median household income', 601, 'B19013', 'Income', 1, 0, '49646', '', 'Economics'),
    ('Per capita income', 602, 'B19301', 'Income', 2, 601, '24870', '', 'Economics');

-- Census shapes (units of geography); the state has no parent and no layer.
CREATE TABLE tl10CensusGeometry10 (uogid INT, doj00 NVARCHAR, parentid INT, layerid INT, uogtype INT,
    mapGeom GEOMETRY, mapGeog GEOGRAPHY);
INSERT INTO tl10CensusGeometry10 VALUES
    (1000, '48', NULL, NULL, 1, 'POLYGON ((-98 30, -96 30, -96 32, -98 32, -98 30))', 'POLYGON ((-98 30, -96 30, -96 32, -98 32, -98 30))'),
    (1001, '48453', 1000, 1, 2, 'POLYGON ((-98 30, -97 30, -97 31, -98 31, -98 30))', 'POLYGON ((-98 30, -97 30, -97 31, -98 31, -98 30))'),
    (1002, '48491', 1000, 1, 2, 'POLYGON ((-98 31, -97 31, -97 32, -98 32, -98 31))', 'POLYGON ((-98 31, -97 31, -97 32, -98 32, -98 31))'),
    (1003, '48021', 1000, 1, 2, 'POLYGON ((-97 30, -96 30, -96 31, -97 31, -97 30))', 'POLYGON ((-97 30, -96 30, -96 31, -97 31, -97 30))');

CREATE TABLE tl10All10Geo (regionID INT, layerid INT, mapGeog GEOGRAPHY, mapObjectReduced GEOGRAPHY);
INSERT INTO tl10All10Geo VALUES
    (1, 1, 'POLYGON ((-98 30, -97 30, -97 31, -98 31, -98 30))', NULL),
    (2, 1, 'POLYGON ((-98 31, -97 31, -97 32, -98 32, -98 31))', NULL),
    (101, 2, 'POLYGON ((-98 30, -97.5 30, -97.5 30.5, -98 30.5, -98 30))', NULL);

CREATE TABLE tl10DataDictionaryParts10 (dataID INT, dataItem NVARCHAR, isData BIT, parent INT, isChildRequired BIT);
INSERT INTO tl10DataDictionaryParts10 VALUES
    (1, 'Population', 0, 0, 1),
    (2, 'Total population', 1, 1, 0),
    (3, 'Voting age population', 1, 1, 0);

CREATE TABLE tl10DataDictionaryDenominators10 (dataID INT, denomDictionaryID INT);
INSERT INTO tl10DataDictionaryDenominators10 VALUES (2, 2), (3, 2), (3, 3);
