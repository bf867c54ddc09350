/*
 * Defines the exception thrown by the polyline game code, with one string constant per error case
 * that is passed in as the message. Each constant's value is its own field name in upper case, and
 * the constants are grouped by an operation prefix such as MapImport or MoveCell. The constructor
 * also records in the exception's Data when the error was created.
 */
using System;
using DraviNex.ClientUnity.CmLib;

namespace DraviNex.ClientUnity.GamePolyline
{
    public class CMyGamePolylineException : Exception
    {
        public static readonly string CMyMapManager_InvalidMapType = "CMYMAPMANAGER_INVALIDMAPTYPE";

        public static readonly string MapImport_InvalidMapSize = "MAPIMPORT_INVALIDMAPSIZE";
        public static readonly string MapImport_InvalidHashCheck = "MAPIMPORT_INVALIDHASHCHECK";
        public static readonly string MapImport_InvalidCurrentListIds = "MAPIMPORT_INVALIDCURRENTLISTIDS";
        public static readonly string MapImport_InvalidCurrentListIdsSize = "MAPIMPORT_INVALIDCURRENTLISTIDSSIZE";

        public static readonly string MapImportChanging_CellSourceNull = "MAPIMPORTCHANGING_CELLSOURCENULL";
        public static readonly string MapImportChanging_InvalidCellSource = "MAPIMPORTCHANGING_INVALIDCELLSOURCE";
        public static readonly string MapImportChanging_CellDestinationNotNull = "MAPIMPORTCHANGING_CELLDESTINATIONNOTNULL";
        public static readonly string MapImportChanging_InvalidHashCheck = "MAPIMPORTCHANGING_INVALIDHASHCHECK";
        public static readonly string MapImportChanging_InvalidPathCheckSum = "MAPIMPORTCHANGING_INVALIDPATHCHECKSUM";
        
        public static readonly string PConnectCreate_CellNull = "PCONNECTCREATE_CELLNULL";
        public static readonly string PConnectCreate_InvalidCellsInfo = "PCONNECTCREATE_INVALIDCELLSINFO";
        public static readonly string PConnectCreate_PConnectNotFound = "PCONNECTCREATE_PCONNECTNOTFOUND";
        public static readonly string PConnectCreate_InvalidMapType = "PCONNECTCREATE_INVALIDMAPTYPE";

        public static readonly string CLConnectCreate_InvalidCellsInfo = "CLCONNECTCREATE_INVALIDCELLSINFO";

        public static readonly string Cell_Null = "CELL_NULL";
        public static readonly string Cell_Existing = "CELL_EXISTING";
        public static readonly string Cell_Invalid = "CELL_INVALID";
        public static readonly string Cell_InvalidPosition = "CELL_INVALIDPOSITION";

        public static readonly string MoveCell_CellNull = "MOVECELL_CELLNULL";
        public static readonly string MoveCell_DestinationExist = "MOVECELL_DESTINATIONEXIST";

        /// <summary>
        /// Callers pass one of the constants above, so handlers can compare Message against them to
        /// tell the cases apart.
        /// </summary>
        public CMyGamePolylineException(string strExcMsg) : base(strExcMsg)
        {
            // Stamped with local time under the key MyErrItem.dtimeErr, in the same key style
            // CMyBotDemo uses for the bot name.
            this.Data["MyErrItem.dtimeErr"] = DateTime.Now;
        }
    }
}
