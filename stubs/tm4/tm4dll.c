/*
 * Stand-in for tm4dll.dll, the API of the TM4 map program: the one export tm4function(code, size,
 * block) that DORRELIO.GarroRia.TM4.Interop.TM4Class.dllFunctions calls (mapped for Mono by the
 * dllmap in DORRELIO.GarroRia.TM4.Interop.TM4Class.dll.config). There is no map behind it. It
 * answers every function code dllFunctions sends:
 *  - -2 (TMNotRunning) while the stand-in map program (tm4.c) is not running, and -4
 *    (ParameterBlockError) when the size does not fit the code's parameter block; else 0;
 *  - 30 reports the session: the map the program was started with, its folder, and the program
 *    directory (this library's folder, where c.olf and tm4.state live);
 *  - 35 converts with TM4's integer units for a longitude/latitude map: 5,000,000 units a degree,
 *    x = round(longitude * 5000000), y = round(latitude * 5000000), and back by division;
 *  - 25 (and 37) stand for the operator: the point picked is the centre of the box the last
 *    "ZoomTo" set (37 picks that whole box);
 *  - 2, 5, 15, 16, 20 and 44 answer 1 (not found): the stand-in map holds no layers or
 *    features, so a layer name, a feature's record, an address or an intersection is never found
 *    (DetermineMapStatus reads that 1 as MapOpen) and an entity walk ends at once;
 *  - 6 runs "ZoomTo w,n,e,s", "OpenMap <map>" and "Exit" on the stand-in's state (tm4state.h), and
 *    "Redraw" reads the overlay file c.olf and logs its circles;
 *  - every other code leaves the block as it came.
 * Each call, with its request fields and its answer, is appended to tm4dll.log in the program
 * directory, so a run shows what the project's code sent.
 */
#define _GNU_SOURCE
#include <stdarg.h>
#include <stdlib.h>
#include <math.h>
#include <dlfcn.h>
#include <libgen.h>
#include <limits.h>
#include "tm4state.h"

#define TM_NOT_RUNNING		-2
#define TM_PARAMETER_BLOCK	-4
#define TM_NOT_FOUND		1

// The parameter blocks, laid out as dllFunctions marshals them (sequential, 4-byte packing, one
// byte per character).
#pragma pack(push, 4)
typedef struct { unsigned char entityType; char unused[3]; int entitySize; double entityNumber; double nextEntityNumber; int featureNumber; } udtENT;
typedef struct { char layerName[32]; int layerNumber; } udtLayerNameNumber;
typedef struct { int flags, layerNumber, indexNumber, featureNumber, fieldCount; char featureRecord[0xfec]; } udtFeatureInfo;
typedef struct { char cmd[0x100]; } udtTMCommand;
typedef struct { int layerNumber, featureNumber, west, north, east, south; } udtFeatureExtents;
typedef struct { int layerNumber; char misc[0x2a0]; char label[0x34]; int indexCount, featureCount; short recordLength, fieldCount, unused, keyFieldCount; } udtLayerHeader;
typedef struct { int layerNumber, x, y, areasReturned; int featureNumbers[10]; } udtAreasAtPoint;
typedef struct { int action, layerNumber, structureSize, isLoaded, isLocked, isModified, isVisible, symbolVisible, polylineVisible, areaVisible; char dataDirectory[0x80]; } udtLayerVariables;
typedef struct { int layerNumber, featureNumber; udtENT entityInfo; } udtFirstEntity;
typedef struct { int layerNumber; udtENT entityInfo; } udtNextEntity;
typedef struct { int layerNumber, x, y, distanceFrom; unsigned char entityType; char unused[3]; int excludedFeatureNumber; udtENT entityInfo; } udtNearestEntity;
typedef struct { char house[8], suffix[8], direction[4], street[40], community[20]; int layerNumber, featureNumber, x, y; } udtFindAddress;
typedef struct { char valueOrRange[20]; int colorValue; char unused[8]; } udtColorCoding;
typedef struct { udtENT entityHeader; int linkFlags; char linkName[0x20]; char linkCommand[0xc0]; } udtLink;
typedef struct { int layerNumber; char fileName[128]; char layerName[32]; int colorCodingType; char colorCodingField[20]; int colorCodingCount; udtColorCoding colorCoding[30]; char unused[64]; int lineColor, textColor, fillColor, flags, visibility, minimumDisplayScale, maximumDisplayScale, autoLabel, minimumAutolabelScale, maximumAutolabelScale, autolabelSize; short lineWidth, lineStyle, symbolType, requiredStorageType; int useGlobalLink; udtLink globalLink; char unused2[524]; } udtLayerAttributes;
typedef struct { int layerNumber, fieldNumber; char fieldName[20]; short fieldType, fieldOffset, fieldLength, fieldFlags; char futureUse[20]; } udtFieldDefinition;
typedef struct { int x, y, cursor, flags; char instructions[0x80]; } udtUserPickPoint;
typedef struct { int layerNumber; udtENT entityInfo; int color, fill; } udtDrawEntity;
typedef struct { int layerNumber; udtENT entityInfo; } udtReversePolyline;
typedef struct { int layerNumber; udtENT entityInfo; int west, north, east, south, x1, y1, x2, y2; float length, area; int x3, y3; char future[8]; } udtEntityStats;
typedef struct { int action, errorLevel, snapDist; float preferedScale; int autoLookMode, snapsOn, editLayerNumber, editFeatureNumber, workstationID; char mapName[128], mapDirectory[128]; int numberOfLayers; char programDirectory[128], mapsDirectory[128], miscDirectory[128], buttonCommand[5][128]; int buttonUse[5]; char futureUse[712]; } udtSessionVariables;
typedef struct { int actionType, fieldNumber; char fieldName[20]; char fieldValue[1024]; } udtUpdateFeatureForm;
typedef struct { int flags, layerNumber, indexNumber, featureNumber, fieldCount; char featureRecord[4076]; } udtCreateFeature;
typedef struct { int layerNumber; unsigned char entityType; char unused1[3]; int entitySize; double entityNumber, nextEntityNumber; int featureNumber; } udtAppendHeader;
typedef struct { udtAppendHeader h; int x, y; char unused2[20]; } udtAppendSymbol;
typedef struct { udtAppendHeader h; int x, y, height; short angle, alignment; } udtAppendLabel;
typedef struct { udtAppendHeader h; int xMin, yMin, xMax, yMax; char unused2[32]; } udtAppendRaster;
typedef struct { udtAppendHeader h; int flags; char name[0x20]; char command[0xc0]; } udtAppendLink;
typedef struct { udtAppendHeader h; int xBegin, yBegin, numberOfPoints; short points[1012][2]; } udtAppendPolyline;
typedef struct { int layerNumber; udtENT entityInfo; int distance, offset, x, y; } udtPointAlongLine;
typedef struct { int action, x1, y1; double x2, y2; char future[36]; } udtConvertCoordinates;
typedef struct { int action, west, north, east, south, width, height, margin; char filename[128]; } udtPrintToImage;
typedef struct { int action, dX, dY, left, top, right, bottom; char future[4]; char instructions[128]; } udtPickRectangle;
typedef struct { int layerNumber, featureNumber; } udtFeatureForm;
typedef struct { int action, layerNumber, size, locked, partial; char contents[0xfec]; } udtAdvancedLayerSettings;
typedef struct { int layerNumber; double entityNumber; } udtDeleteEntity;
typedef struct { int actionType; char layerName[0x20]; char pathFile[0x80]; int fieldCount; char fieldName[100][20]; short fieldLength[100]; char future[200]; int layerNumber; } udtAppendLayer;
typedef struct { int firstLayerNumber, firstFeatureNumber, secondLayerNumber, secondFeatureNumber, x, y; } udtFindIntersection;
typedef struct { int layerToDelete, futureUse; } udtDeleteLayer;
// One record of the overlay file c.olf, as dllFunctions.AppendItemToOverlay writes it.
typedef struct { unsigned char type, isChecked, persistent, unused; char label[32]; int n1, n2, n3, n4, n5; unsigned char units, lineWidth, fill; char unused2[5]; } udtOverlayItem;
#pragma pack(pop)

// A fixed-size text field for "%.*s": at most its size, up to its first null.
#define TEXT(field) (int)sizeof(field), (field)

static char _programDirectory[PATH_MAX];
static FILE *_log;

/* The program directory is the folder this library was loaded from. */
static const char *ProgramDirectory(void)
{
	Dl_info oInfo;
	char szPath[PATH_MAX];

	if (_programDirectory[0] == 0 && dladdr((void *)ProgramDirectory, &oInfo) && realpath(oInfo.dli_fname, szPath))
		snprintf(_programDirectory, sizeof(_programDirectory), "%s", dirname(szPath));
	return _programDirectory;
}

static void Log(const char *szFormat, ...)
{
	va_list args;

	va_start(args, szFormat);
	vfprintf(_log, szFormat, args);
	va_end(args);
}

/* Logs a feature record: fieldCount fields, each ended by a null, joined by '|'. */
static void LogRecord(const char *szRecord, size_t iSize, int iFieldCount)
{
	size_t iAt = 0;
	int i;

	Log(" record \"");
	for (i = 0; i < iFieldCount && iAt < iSize; i++)
	{
		size_t iLength = strnlen(szRecord + iAt, iSize - iAt);
		Log("%s%.*s", i > 0 ? "|" : "", (int)iLength, szRecord + iAt);
		iAt += iLength + 1;
	}
	Log("\"");
}

static void LogEntity(const udtENT *oEntity)
{
	Log(" entity %.0f type %u", oEntity->entityNumber, oEntity->entityType);
}

/* "Redraw": logs the items of the overlay file c.olf in the program directory. */
static void Redraw(void)
{
	char szPath[PATH_MAX + 8];
	udtOverlayItem oItem;
	FILE *oFile;

	tm4_path(szPath, sizeof(szPath), ProgramDirectory(), "c.olf");
	oFile = fopen(szPath, "rb");
	if (oFile == NULL)
		return;

	while (fread(&oItem, sizeof(oItem), 1, oFile) == 1)
	{
		// The label is padded with spaces to its 32 characters.
		int iLength = (int)strnlen(oItem.label, sizeof(oItem.label));
		while (iLength > 0 && oItem.label[iLength - 1] == ' ')
			iLength--;
		if (oItem.type == 'R')
			Log("\n   circle \"%.*s\" at %d,%d radius %d %s, %s, line width %u", iLength, oItem.label, oItem.n2,
				oItem.n3, oItem.n4, oItem.units == 0 ? "feet" : "pixels", oItem.fill == 0 ? "hollow" : "filled",
				oItem.lineWidth);
		else
			Log("\n   overlay item type %u \"%.*s\" %d %d %d %d", oItem.type, iLength, oItem.label, oItem.n1,
				oItem.n2, oItem.n3, oItem.n4);
	}
	fclose(oFile);
}

/* Code 6: a map command. */
static void RunCommand(udtTMCommand *oBlock, tm4state *oState)
{
	const char *szCommand = oBlock->cmd;

	Log(" \"%.*s\"", TEXT(oBlock->cmd));
	if (sscanf(szCommand, "ZoomTo %d,%d,%d,%d", &oState->view[0], &oState->view[1], &oState->view[2], &oState->view[3]) == 4)
		tm4_write_state(ProgramDirectory(), oState);
	else if (strncmp(szCommand, "OpenMap ", 8) == 0)
	{
		snprintf(oState->map, sizeof(oState->map), "%s", szCommand + 8);
		tm4_write_state(ProgramDirectory(), oState);
	}
	else if (strcmp(szCommand, "Exit") == 0)
		tm4_remove_state(ProgramDirectory());
	else if (strcmp(szCommand, "Redraw") == 0)
		Redraw();
}

/* Code 30: the session of the running map program. */
static void SessionVariables(udtSessionVariables *oBlock, const tm4state *oState)
{
	char szMap[sizeof(oState->map)], szFolder[sizeof(oState->map)];

	snprintf(szMap, sizeof(szMap), "%s", oState->map);
	snprintf(szFolder, sizeof(szFolder), "%s", oState->map);
	snprintf(oBlock->mapName, sizeof(oBlock->mapName), "%s", basename(szMap));
	snprintf(oBlock->mapDirectory, sizeof(oBlock->mapDirectory), "%s", dirname(szFolder));
	snprintf(oBlock->mapsDirectory, sizeof(oBlock->mapsDirectory), "%s", oBlock->mapDirectory);
	snprintf(oBlock->programDirectory, sizeof(oBlock->programDirectory), "%s", ProgramDirectory());
	snprintf(oBlock->miscDirectory, sizeof(oBlock->miscDirectory), "%s", ProgramDirectory());
	oBlock->numberOfLayers = 0;
	Log(" map \"%s\" in \"%s\", program directory \"%s\"", oBlock->mapName, oBlock->mapDirectory, oBlock->programDirectory);
}

/* Code 35: TM4 integer units <-> longitude/latitude, 5,000,000 units a degree. */
static void ConvertCoordinates(udtConvertCoordinates *oBlock)
{
	Log(" action %d x1 %d y1 %d x2 %.7f y2 %.7f", oBlock->action, oBlock->x1, oBlock->y1, oBlock->x2, oBlock->y2);
	switch (oBlock->action)
	{
		case 1:		// map units to longitude/latitude
		case 3:		// map units to the map's projection, longitude/latitude here
			oBlock->x2 = oBlock->x1 / 5000000.0;
			oBlock->y2 = oBlock->y1 / 5000000.0;
			break;
		case 2:
		case 4:
			oBlock->x1 = (int)lround(oBlock->x2 * 5000000.0);
			oBlock->y1 = (int)lround(oBlock->y2 * 5000000.0);
			break;
		default:
			return;
	}
	Log(" -> x1 %d y1 %d x2 %.7f y2 %.7f", oBlock->x1, oBlock->y1, oBlock->x2, oBlock->y2);
}

/* Code 33: the size of the block for the entity type in its header. */
static int AppendSize(const udtAppendHeader *oHeader)
{
	switch (oHeader->entityType)
	{
		case 'S':	return sizeof(udtAppendSymbol);
		case 'C':	return sizeof(udtAppendLabel);
		case 'I':	return sizeof(udtAppendRaster);
		case 'K':	return sizeof(udtAppendLink);
		case 'P':
		case 'G':	return sizeof(udtAppendPolyline);
	}
	return -1;
}

static void AppendEntity(void *pBlock)
{
	udtAppendHeader *oHeader = pBlock;
	int i;

	Log(" layer %d feature %d type %c size %d", oHeader->layerNumber, oHeader->featureNumber, oHeader->entityType, oHeader->entitySize);
	if (oHeader->entityType == 'S')
	{
		udtAppendSymbol *oBlock = pBlock;
		Log(" at %d,%d", oBlock->x, oBlock->y);
	}
	else if (oHeader->entityType == 'C')
	{
		udtAppendLabel *oBlock = pBlock;
		Log(" at %d,%d height %d angle %d alignment %d", oBlock->x, oBlock->y, oBlock->height, oBlock->angle, oBlock->alignment);
	}
	else if (oHeader->entityType == 'I')
	{
		udtAppendRaster *oBlock = pBlock;
		Log(" from %d,%d to %d,%d", oBlock->xMin, oBlock->yMin, oBlock->xMax, oBlock->yMax);
	}
	else if (oHeader->entityType == 'K')
	{
		udtAppendLink *oBlock = pBlock;
		Log(" flags %d name \"%.*s\" command \"%.*s\"", oBlock->flags, TEXT(oBlock->name), TEXT(oBlock->command));
	}
	else
	{
		udtAppendPolyline *oBlock = pBlock;
		Log(" from %d,%d, %d points", oBlock->xBegin, oBlock->yBegin, oBlock->numberOfPoints);
		for (i = 0; i < oBlock->numberOfPoints && i < 1012; i++)
			Log(" %d,%d", oBlock->points[i][0], oBlock->points[i][1]);
	}
}

/* The size of each code's parameter block; -1 for a code the API does not have. */
static int BlockSize(int iCode, void *pBlock)
{
	switch (iCode)
	{
		case 2: case 9:		return sizeof(udtLayerNameNumber);
		case 3: case 4: case 5:	return sizeof(udtFeatureInfo);
		case 6:		return sizeof(udtTMCommand);
		case 7:		return sizeof(udtFeatureExtents);
		case 8:		return sizeof(udtLayerHeader);
		case 10:	return sizeof(udtAreasAtPoint);
		case 12:	return sizeof(udtLayerVariables);
		case 15: case 18:	return sizeof(udtFirstEntity);
		case 16:	return sizeof(udtNextEntity);
		case 17:	return sizeof(udtNearestEntity);
		case 20:	return sizeof(udtFindAddress);
		case 22:	return sizeof(udtLayerAttributes);
		case 23:	return sizeof(udtFieldDefinition);
		case 25:	return sizeof(udtUserPickPoint);
		case 26:	return sizeof(udtDrawEntity);
		case 27:	return sizeof(udtReversePolyline);
		case 29:	return sizeof(udtEntityStats);
		case 30:	return sizeof(udtSessionVariables);
		case 31:	return sizeof(udtUpdateFeatureForm);
		case 32:	return sizeof(udtCreateFeature);
		case 33:	return pBlock == NULL ? -1 : AppendSize(pBlock);
		case 34:	return sizeof(udtPointAlongLine);
		case 35:	return sizeof(udtConvertCoordinates);
		case 36:	return sizeof(udtPrintToImage);
		case 37:	return sizeof(udtPickRectangle);
		case 38:	return sizeof(udtFeatureForm);
		case 39:	return sizeof(udtAdvancedLayerSettings);
		case 42:	return sizeof(udtDeleteEntity);
		case 43:	return sizeof(udtAppendLayer);
		case 44:	return sizeof(udtFindIntersection);
		case 47:	return sizeof(udtDeleteLayer);
		case 998: case 999:	return 0;
	}
	return -1;
}

/* Logs the request fields of the codes that only carry them. */
static void LogRequest(int iCode, void *pBlock)
{
	int i;

	switch (iCode)
	{
		case 2: case 9:
		{
			udtLayerNameNumber *oBlock = pBlock;
			Log(" layer \"%.*s\" number %d", TEXT(oBlock->layerName), oBlock->layerNumber);
			break;
		}
		case 3: case 4: case 5:
		{
			udtFeatureInfo *oBlock = pBlock;
			Log(" flags %d layer %d index %d feature %d fields %d", oBlock->flags, oBlock->layerNumber,
				oBlock->indexNumber, oBlock->featureNumber, oBlock->fieldCount);
			LogRecord(oBlock->featureRecord, sizeof(oBlock->featureRecord), oBlock->fieldCount);
			break;
		}
		case 7:		Log(" layer %d feature %d", ((udtFeatureExtents *)pBlock)->layerNumber, ((udtFeatureExtents *)pBlock)->featureNumber); break;
		case 8:		Log(" layer %d", ((udtLayerHeader *)pBlock)->layerNumber); break;
		case 10:	Log(" layer %d at %d,%d", ((udtAreasAtPoint *)pBlock)->layerNumber, ((udtAreasAtPoint *)pBlock)->x, ((udtAreasAtPoint *)pBlock)->y); break;
		case 12:	Log(" layer %d", ((udtLayerVariables *)pBlock)->layerNumber); break;
		case 15: case 18:
			Log(" layer %d feature %d", ((udtFirstEntity *)pBlock)->layerNumber, ((udtFirstEntity *)pBlock)->featureNumber);
			LogEntity(&((udtFirstEntity *)pBlock)->entityInfo);
			break;
		case 16:
			Log(" layer %d", ((udtNextEntity *)pBlock)->layerNumber);
			LogEntity(&((udtNextEntity *)pBlock)->entityInfo);
			break;
		case 17:
		{
			udtNearestEntity *oBlock = pBlock;
			Log(" layer %d at %d,%d within %d type %u excluding feature %d", oBlock->layerNumber, oBlock->x,
				oBlock->y, oBlock->distanceFrom, oBlock->entityType, oBlock->excludedFeatureNumber);
			break;
		}
		case 20:
		{
			udtFindAddress *oBlock = pBlock;
			Log(" house \"%.*s\" direction \"%.*s\" street \"%.*s\" suffix \"%.*s\" community \"%.*s\"", TEXT(oBlock->house),
				TEXT(oBlock->direction), TEXT(oBlock->street), TEXT(oBlock->suffix), TEXT(oBlock->community));
			break;
		}
		case 22:	Log(" layer %d", ((udtLayerAttributes *)pBlock)->layerNumber); break;
		case 23:	Log(" layer %d field %d", ((udtFieldDefinition *)pBlock)->layerNumber, ((udtFieldDefinition *)pBlock)->fieldNumber); break;
		case 26:
			Log(" layer %d color %d fill %d", ((udtDrawEntity *)pBlock)->layerNumber, ((udtDrawEntity *)pBlock)->color, ((udtDrawEntity *)pBlock)->fill);
			LogEntity(&((udtDrawEntity *)pBlock)->entityInfo);
			break;
		case 27:
			Log(" layer %d", ((udtReversePolyline *)pBlock)->layerNumber);
			LogEntity(&((udtReversePolyline *)pBlock)->entityInfo);
			break;
		case 29:
			Log(" layer %d", ((udtEntityStats *)pBlock)->layerNumber);
			LogEntity(&((udtEntityStats *)pBlock)->entityInfo);
			break;
		case 31:
		{
			udtUpdateFeatureForm *oBlock = pBlock;
			Log(" %s field %d \"%.*s\" value \"%.*s\"", oBlock->actionType == 0 ? "get" : "set", oBlock->fieldNumber,
				TEXT(oBlock->fieldName), TEXT(oBlock->fieldValue));
			break;
		}
		case 32:
		{
			udtCreateFeature *oBlock = pBlock;
			Log(" flags %d layer %d fields %d", oBlock->flags, oBlock->layerNumber, oBlock->fieldCount);
			LogRecord(oBlock->featureRecord, sizeof(oBlock->featureRecord), oBlock->fieldCount);
			break;
		}
		case 33:	AppendEntity(pBlock); break;
		case 34:
			Log(" layer %d distance %d offset %d", ((udtPointAlongLine *)pBlock)->layerNumber, ((udtPointAlongLine *)pBlock)->distance, ((udtPointAlongLine *)pBlock)->offset);
			LogEntity(&((udtPointAlongLine *)pBlock)->entityInfo);
			break;
		case 36:
		{
			udtPrintToImage *oBlock = pBlock;
			Log(" west %d north %d east %d south %d, %dx%d pixels, margin %d, to \"%.*s\"", oBlock->west, oBlock->north,
				oBlock->east, oBlock->south, oBlock->width, oBlock->height, oBlock->margin, TEXT(oBlock->filename));
			break;
		}
		case 38:	Log(" layer %d", ((udtFeatureForm *)pBlock)->layerNumber); break;
		case 39:	Log(" layer %d", ((udtAdvancedLayerSettings *)pBlock)->layerNumber); break;
		case 42:	Log(" layer %d entity %.0f", ((udtDeleteEntity *)pBlock)->layerNumber, ((udtDeleteEntity *)pBlock)->entityNumber); break;
		case 43:
		{
			udtAppendLayer *oBlock = pBlock;
			Log(" action %d layer \"%.*s\" template \"%.*s\" fields %d", oBlock->actionType, TEXT(oBlock->layerName),
				TEXT(oBlock->pathFile), oBlock->fieldCount);
			for (i = 0; i < oBlock->fieldCount && i < 100; i++)
				Log(" %.*s:%d", TEXT(oBlock->fieldName[i]), oBlock->fieldLength[i]);
			break;
		}
		case 44:
		{
			udtFindIntersection *oBlock = pBlock;
			Log(" layer %d feature %d with layer %d feature %d", oBlock->firstLayerNumber, oBlock->firstFeatureNumber,
				oBlock->secondLayerNumber, oBlock->secondFeatureNumber);
			break;
		}
		case 47:	Log(" layer %d", ((udtDeleteLayer *)pBlock)->layerToDelete); break;
		case 998:	Log(" debug off"); break;
		case 999:	Log(" debug on"); break;
	}
}

/* Answers a call of the running map program; the block's size has been checked. */
static int Answer(int iCode, void *pBlock, tm4state *oState)
{
	switch (iCode)
	{
		case 6:
			RunCommand(pBlock, oState);
			break;
		case 25:
		{
			udtUserPickPoint *oBlock = pBlock;
			oBlock->x = (int)(((long long)oState->view[0] + oState->view[2]) / 2);
			oBlock->y = (int)(((long long)oState->view[1] + oState->view[3]) / 2);
			Log(" \"%.*s\" cursor %d flags %d -> picked %d,%d", TEXT(oBlock->instructions), oBlock->cursor, oBlock->flags, oBlock->x, oBlock->y);
			break;
		}
		case 2:
		case 5:
		case 15:
		case 16:
		case 20:
		case 44:
			// The stand-in map holds no layers or features, so a layer, feature, entity, address
			// or intersection is never found and an entity walk ends at once.
			LogRequest(iCode, pBlock);
			Log(" not found");
			return TM_NOT_FOUND;
		case 30:
			SessionVariables(pBlock, oState);
			break;
		case 35:
			ConvertCoordinates(pBlock);
			break;
		case 37:
		{
			udtPickRectangle *oBlock = pBlock;
			oBlock->left = oState->view[0];
			oBlock->top = oState->view[1];
			oBlock->right = oState->view[2];
			oBlock->bottom = oState->view[3];
			Log(" \"%.*s\" aspect %d:%d -> picked %d,%d,%d,%d", TEXT(oBlock->instructions), oBlock->dX, oBlock->dY,
				oBlock->left, oBlock->top, oBlock->right, oBlock->bottom);
			break;
		}
		default:
			LogRequest(iCode, pBlock);
	}
	return 0;
}

__attribute__((visibility("default")))
int tm4function(int functionCode, int parameterBlockSize, void *passedParameters)
{
	char szPath[PATH_MAX + 16];
	tm4state oState;
	int iResult;

	tm4_path(szPath, sizeof(szPath), ProgramDirectory(), "tm4dll.log");
	_log = fopen(szPath, "a");
	if (_log == NULL)
		_log = stderr;
	Log("%d size %d:", functionCode, parameterBlockSize);

	if (!tm4_read_state(ProgramDirectory(), &oState) || !tm4_alive(oState.pid))
		iResult = TM_NOT_RUNNING;
	else if (parameterBlockSize != BlockSize(functionCode, parameterBlockSize > 0 ? passedParameters : NULL))
		iResult = TM_PARAMETER_BLOCK;
	else
		iResult = Answer(functionCode, passedParameters, &oState);

	Log(" = %d\n", iResult);
	if (_log != stderr)
		fclose(_log);
	return iResult;
}
