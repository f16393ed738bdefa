/*
 * Reads bills of materials, their component links, barcodes and a flat article list from the local
 * SQLite database, each method building its own command on the shared connection from
 * SQLiteSingleConnection. The bill-of-materials queries pick a definitive or provisional table set
 * from two flags, adding a BPROV_ODEFI_A condition in 'S'/'N' form when the provisional set is
 * used. GetMaxIdDistintaBase and GetListaDistinteBaseXCodiceInternoArticoloPadre work on bill
 * headers, and GetListaLegamiXDistinteBase reads the links under one header number. All queries
 * except GetListaArtLucene are restricted to the current user's company code from Ambiente.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.SQL.Utility;
using Mono.Data.Sqlite;
using Login.SQLite.Utility;
using System.Data.Common;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class ArticoloDAL : IArticoloDAL
    {
        /// <summary>
        /// Returns the component links of one bill of materials of a parent article, ordered by
        /// link position, optionally narrowed to a single position by IdLegame. The link table is
        /// chosen from the flags. Both false reads MYLEGAMI. A provisional bill reads A_MYLEGAMI
        /// whatever the article flag is. A provisional article with a definitive bill throws. Child
        /// code and description come from MYARTMAG. An empty list is returned when nothing matches.
        /// </summary>
        public List<LegameFiglioPadreInDistintaBase> GetListaLegamiXDistinteBase(string CodiceInternoArticoloPadre, bool IsArticoloDaAnagraficaProvvisori, int NrDistintaBase, bool IsDistintaDaAnagraficaProvvisori, int? IdLegame)
        {
            // The list is created up front, so callers get an empty list rather than null when no
            // rows match.
            List<LegameFiglioPadreInDistintaBase> LstLegami = new List<LegameFiglioPadreInDistintaBase>();

            // JoinXTabello is reused as a scratch buffer for each SQL fragment in turn, so its
            // value only matters right before each append.
            string JoinXTabello = string.Empty;
            if (!IsArticoloDaAnagraficaProvvisori && !IsDistintaDaAnagraficaProvvisori)
            {
                JoinXTabello = "      MYLEGAMI T";
            }
            else if (IsDistintaDaAnagraficaProvvisori)
            {
                JoinXTabello = "     A_MYLEGAMI T";
            }
            else
            {
                // A provisional article paired with a definitive bill has no table here, so the
                // call fails before any SQL is run.
                throw new Exception("Combinazione di Flag non contemplata.");
            }
                // The statement ends at FROM, so the table fragment chosen above must be appended
                // next for the SQL to be valid.
                string sCmd = @" SELECT 
                                         T.NPOSI_DLEGA   
                                        ,T.OARTI_SCOMP   
                                        ,T.TLEGA         
                                        ,T.QCOMP_NARTI   
                                        ,T.PPERD         
                                        ,T.NORDI         
                                        ,T.CTIPO_DLEGA   
                                        ,T.NVARI_DLEGA   
                                        ,T.CORDI         
                                        ,T.NDIBA_DREVI   
                                        ,T.CTIPO_DSFAS   
                                        ,T.NVERS_DPROD   
                                        ,T.NVERS_SREVI   
                                        ,T.FUTIL         
                                        ,T.SUTIL         
                                        ,T.TNOTA_DLEGA_1 
                                        ,T.TNOTA_DLEGA_2 
                                        ,T.TNOTA_DLEGA_3 
                                        ,T.TNOTA_DLEGA_4 
                                        ,T.TNOTA_DLEGA_5 
                                        ,T.NNOTA_DLEGA_1 
                                        ,T.NNOTA_DLEGA_2 
                                        ,T.NNOTA_DLEGA_3 
                                        ,T.NNOTA_DLEGA_4 
                                        ,T.NNOTA_DLEGA_5 
                                        ,T.DNOTA_DLEGA_1 
                                        ,T.DNOTA_DLEGA_2 
                                        ,T.DNOTA_DLEGA_3 
                                        ,T.DNOTA_DLEGA_4 
                                        ,T.DNOTA_DLEGA_5 
                                        ,T.CZONA_DCOMM   
                                        ,T.CUNMI_SALTE   
                                        ,T.QCOMP_NARTI_A 
                                        ,T.AVALO_SVEND   
                                        ,T.TLEGA_SLUNG   
                                        ,B.CARTI           AS CARTI_SCOMP
                                        ,B.TARTI           AS TARTI_SCOMP
                                   FROM";

            // The table fragment goes in through AccodaSQLStatement, which receives sCmd by ref.
            SupportDAL.AccodaSQLStatement(ref sCmd, JoinXTabello);

            // This fragment starts with a comma, so it must follow the link table alias T. It adds
            // MYARTMAG as B and the WHERE clause.
            JoinXTabello = @"          ,MYARTMAG B
                                   WHERE
                                       T.CSOCI = @csoci
                                   AND T.OARTI = @oarti
                                   AND T.NDIBA = @ndiba
                                   AND B.CSOCI = T.CSOCI
                                   AND B.BDELE = 'S'
                                   AND B.OARTI = T.OARTI_SCOMP";

            // The WHERE clause is appended with plain concatenation, unlike the other fragments.
            sCmd += JoinXTabello;

            // In the provisional table the article flag becomes a literal filter. For example,
            // IsArticoloDaAnagraficaProvvisori false gives AND T.BPROV_ODEFI_A = 'N'.
            if (IsDistintaDaAnagraficaProvvisori)
            {
                JoinXTabello = "  AND T.BPROV_ODEFI_A = '" + (IsArticoloDaAnagraficaProvvisori == true ? "S" : "N") + "'";
                SupportDAL.AccodaSQLStatement(ref sCmd, JoinXTabello);
            }
            
            // The position filter is written into the SQL as an integer literal rather than a
            // parameter. For example, IdLegame 3 adds AND T.NPOSI_DLEGA = 3.
            if (IdLegame.HasValue == true)
            {
                JoinXTabello = "  AND T.NPOSI_DLEGA = " + IdLegame.Value.ToString();
                SupportDAL.AccodaSQLStatement(ref sCmd, JoinXTabello);
            }
            

            // ORDER BY has to be appended after every optional AND condition, or the SQL would be
            // malformed.
            JoinXTabello = @"  ORDER BY
                                   T.NPOSI_DLEGA";

            SupportDAL.AccodaSQLStatement(ref sCmd, JoinXTabello);

            // Only the command is disposed here. The connection comes from SQLiteSingleConnection
            // and is left open for other callers.
            using (SqliteCommand Cmd = SQLiteUtility.SQLiteCommand(sCmd, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // The three parameter names match @csoci, @oarti and @ndiba in the WHERE clause.
                // The optional conditions are literals, so they need no parameters.
                SupportDAL.AddParameter(Cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(Cmd, "oarti", CodiceInternoArticoloPadre);
                SupportDAL.AddParameter(Cmd, "ndiba", NrDistintaBase);
                // The using has no braces, so its body is the while loop, and the reader is
                // disposed once the loop ends.
                using (SqliteDataReader Rdr = SupportDAL.GetDataReader(Cmd))
                while (Rdr.Read())
                {
                    // The flags, parent code and bill number come from the arguments rather than
                    // the row, so every link carries the context it was queried with.
                    LegameFiglioPadreInDistintaBase Leg = new LegameFiglioPadreInDistintaBase();
                    Leg.IsArticoloDaAnagraficaProvvisori = IsArticoloDaAnagraficaProvvisori;
                    Leg.IsDistintaDaAnagraficaProvvisori = IsDistintaDaAnagraficaProvvisori;
                    Leg.CodiceInternoArticoloPadre = CodiceInternoArticoloPadre;
                    Leg.Ndiba = NrDistintaBase;

                    Leg.IdPosizioneLegame = SQLUtility.GetInt(Rdr["NPOSI_DLEGA"]);
                    Leg.CodiceInternoArticoloFiglio = SQLUtility.GetString(Rdr["OARTI_SCOMP"]);
                    Leg.DescrizioneLegame = SQLUtility.GetString(Rdr["TLEGA"]);
                    // Quantity and loss percentage use the WithNulleq0 helper, whereas the
                    // alternative quantity and sold value below use the OrNull helper.
                    Leg.QtaDisBas = SQLUtility.GetDecimalWithNulleq0(Rdr["QCOMP_NARTI"]);
                    Leg.PercentualePerdita = SQLUtility.GetDecimalWithNulleq0(Rdr["PPERD"]);
                    Leg.IdOrdinamento = SQLUtility.GetIntOrNull(Rdr["NORDI"]);
                    Leg.CodiceTipoLegame = SQLUtility.GetString(Rdr["CTIPO_DLEGA"]);
                    Leg.IDVariazioneLegame = SQLUtility.GetIntOrNull(Rdr["NVARI_DLEGA"]);
                    Leg.CodiceOrdinamento = SQLUtility.GetString(Rdr["CORDI"]);
                    Leg.NdibaDiReivisione = SQLUtility.GetIntOrNull(Rdr["NDIBA_DREVI"]);
                    Leg.CodiceTipoFase = SQLUtility.GetString(Rdr["CTIPO_DSFAS"]);
                    Leg.IdVersioneProduzione = SQLUtility.GetIntOrNull(Rdr["NVERS_DPROD"]);
                    Leg.IdVersioneRevisione = SQLUtility.GetIntOrNull(Rdr["NVERS_SREVI"]);
                    // FUTIL is mapped to DataFineUtilizzo and SUTIL to DataInizioUtilizzo, so
                    // swapping these changes the validity window seen by callers.
                    Leg.DataFineUtilizzo = SQLUtility.GetDateTimeOrNull(Rdr["FUTIL"]);
                    Leg.DataInizioUtilizzo = SQLUtility.GetDateTimeOrNull(Rdr["SUTIL"]);
                    Leg.TNotaLegame1 = SQLUtility.GetString(Rdr["TNOTA_DLEGA_1"]);
                    Leg.TNotaLegame2 = SQLUtility.GetString(Rdr["TNOTA_DLEGA_2"]);
                    Leg.TNotaLegame3 = SQLUtility.GetString(Rdr["TNOTA_DLEGA_3"]);
                    Leg.TNotaLegame4 = SQLUtility.GetString(Rdr["TNOTA_DLEGA_4"]);
                    Leg.TNotaLegame5 = SQLUtility.GetString(Rdr["TNOTA_DLEGA_5"]);
                    Leg.NNotaLegame1 = SQLUtility.GetDecimalWithNulleq0(Rdr["NNOTA_DLEGA_1"]);
                    Leg.NNotaLegame2 = SQLUtility.GetDecimalWithNulleq0(Rdr["NNOTA_DLEGA_2"]);
                    Leg.NNotaLegame3 = SQLUtility.GetDecimalWithNulleq0(Rdr["NNOTA_DLEGA_3"]);
                    Leg.NNotaLegame4 = SQLUtility.GetDecimalWithNulleq0(Rdr["NNOTA_DLEGA_4"]);
                    Leg.NNotaLegame5 = SQLUtility.GetDecimalWithNulleq0(Rdr["NNOTA_DLEGA_5"]);
                    Leg.DNotaLegame1 = SQLUtility.GetDateTimeOrNull(Rdr["DNOTA_DLEGA_1"]);
                    Leg.DNotaLegame2 = SQLUtility.GetDateTimeOrNull(Rdr["DNOTA_DLEGA_2"]);
                    Leg.DNotaLegame3 = SQLUtility.GetDateTimeOrNull(Rdr["DNOTA_DLEGA_3"]);
                    Leg.DNotaLegame4 = SQLUtility.GetDateTimeOrNull(Rdr["DNOTA_DLEGA_4"]);
                    Leg.DNotaLegame5 = SQLUtility.GetDateTimeOrNull(Rdr["DNOTA_DLEGA_5"]);
                    Leg.CodiceZonaCommerciale = SQLUtility.GetString(Rdr["CZONA_DCOMM"]);
                    Leg.UMAlternativa = SQLUtility.GetString(Rdr["CUNMI_SALTE"]);
                    Leg.QtaDisBasAlternativa = SQLUtility.GetDecimalOrNull(Rdr["QCOMP_NARTI_A"]);
                    Leg.ValoreVenduto = SQLUtility.GetDecimalOrNull(Rdr["AVALO_SVEND"]);
                    Leg.DescrizioneLungaLegame = SQLUtility.GetString(Rdr["TLEGA_SLUNG"]);
                    // CARTI_SCOMP and TARTI_SCOMP are the aliased MYARTMAG columns from the join,
                    // not columns of the link table.
                    Leg.CodiceArticoloFiglio = SQLUtility.GetString(Rdr["CARTI_SCOMP"]);
                    Leg.DescrizioneArticoloFiglio = SQLUtility.GetString(Rdr["TARTI_SCOMP"]);
                    
                    LstLegami.Add(Leg);
                }
            }
            return LstLegami;
        }

        /// <summary>
        /// Returns the highest bill number stored for a parent article, from MYDISBAS or, when the
        /// bill is provisional, from A_MYDISBAS. Unlike the other two methods, no flag combination
        /// is rejected.
        /// </summary>
        public int GetMaxIdDistintaBase(string CodiceInternoArticoloPadre, bool IsArticoloDaAnagraficaProvvisori, bool IsDistintaDaAnagraficaProvvisori)
        {
            // Stays 0 only if the reader reports no rows.
            int MaxIdDisBas = 0;

            string JoinXTabello = string.Empty;
            if (IsDistintaDaAnagraficaProvvisori == false)
            {
                // Only the bill flag picks the table here. The article flag matters only through
                // the BPROV_ODEFI_A filter below.
                JoinXTabello = "      MYDISBAS T";
            }
            else
            {
                JoinXTabello = "     A_MYDISBAS T";
            }

            // This SQL ends with FROM followed by a space, and the table fragment is appended
            // straight after it.
            string sCmd = @"SELECT
                                       MAX(T.NDIBA) AS NDIBA
                                   FROM ";

            SupportDAL.AccodaSQLStatement(ref sCmd, JoinXTabello);

            JoinXTabello = @"      WHERE
                                       T.CSOCI = @csoci
                                   AND T.OARTI = @oarti";

            sCmd += JoinXTabello;

            // The same 'S'/'N' literal filter is used as in the link query, so provisional bills
            // of definitive and provisional articles are counted separately.
            if (IsDistintaDaAnagraficaProvvisori)
            {
                JoinXTabello = "  AND T.BPROV_ODEFI_A = '" + (IsArticoloDaAnagraficaProvvisori == true ? "S" : "N") + "'";
                SupportDAL.AccodaSQLStatement(ref sCmd, JoinXTabello);
            }

            using (SqliteCommand Cmd = SQLiteUtility.SQLiteCommand(sCmd, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(Cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(Cmd, "oarti", CodiceInternoArticoloPadre);
                // MAX without GROUP BY always yields one row, holding NULL when nothing matches.
                // The value is then read through GetIntWithNulleq0.
                using (SqliteDataReader Rdr = SupportDAL.GetDataReader(Cmd))
                if (Rdr.HasRows)
                {
                    // Only the single aggregate row is read, and the reader is disposed with the
                    // if statement that forms the using body.
                    Rdr.Read();
                    MaxIdDisBas = SQLUtility.GetIntWithNulleq0(Rdr["NDIBA"]);
                }
            }
            return MaxIdDisBas;
        }

        /// <summary>
        /// Lists the bill headers of a parent article, ordered by bill number, optionally narrowed
        /// to one number. The header table is joined to the article registry on company and
        /// internal code. Three flag combinations are accepted, and a provisional article with a
        /// definitive bill throws.
        /// </summary>
        public List<DistintaBase> GetListaDistinteBaseXCodiceInternoArticoloPadre(string CodiceInternoArticoloPadre, bool IsArticoloDaAnagraficaProvvisori, bool IsDistintaDaAnagraficaProvvisori, int? NrDistintaBase)
        {
            List<DistintaBase> LstDistBase = new List<DistintaBase>();

            string JoinXTabello = string.Empty;
            if (IsArticoloDaAnagraficaProvvisori == false && IsDistintaDaAnagraficaProvvisori == false)
            {
                // Each fragment lists two tables separated by a line break and a comma, with A the
                // article table and T the bill table.
                JoinXTabello = "      MYARTMAG A                \r\n                                      ,MYDISBAS T";
            }
            else if (IsArticoloDaAnagraficaProvvisori == false && IsDistintaDaAnagraficaProvvisori == true)
            {
                JoinXTabello = "      MYARTMAG A                \r\n                                      ,A_MYDISBAS T";
            }
            else if (IsArticoloDaAnagraficaProvvisori == true && IsDistintaDaAnagraficaProvvisori == true)
            {
                // A provisional article is read from A_MYARTMAG only when the bill is provisional
                // too.
                JoinXTabello = "      A_MYARTMAG A                \r\n                                      ,A_MYDISBAS T";
            }
            else
            {
                throw new Exception("Combinazione impossibile");
            }

            string sCmd = @"  SELECT 
                                         A.CARTI
                                        ,A.TARTI
                                        ,T.OARTI
                                        ,T.NDIBA         
                                        ,T.TDIBA         
                                        ,T.BUSAT_XDEFA     
                                        ,T.BUSAT_XVARI   
                                        ,T.NDIBA_DRIFE   
                                        ,T.CDIBA         
                                        ,T.CTIPO_DDIBA   
                                        ,T.NREVI_DDIBA_1 
                                        ,T.NREVI_DDIBA_2 
                                        ,T.CTIPO_DLEGA  
                                   FROM ";

            SupportDAL.AccodaSQLStatement(ref sCmd, JoinXTabello);

            // The article must satisfy BDELE = 'S'. T is tied to A on both CSOCI and OARTI, so
            // only bills of that one article are returned.
            JoinXTabello = @"      WHERE
                                       A.CSOCI = @csoci
                                   AND A.BDELE = 'S'
                                   AND A.OARTI = @oarti
                                   AND T.CSOCI = A.CSOCI
                                   AND T.OARTI = A.OARTI";
                                       
            sCmd += JoinXTabello;

            // Provisional bills are further split by the article flag, with 'S' for a provisional
            // article and 'N' for a definitive one.
            if (IsDistintaDaAnagraficaProvvisori)
            {
                JoinXTabello = "  AND T.BPROV_ODEFI_A = '" + (IsArticoloDaAnagraficaProvvisori == true ? "S" : "N") + "'";
                SupportDAL.AccodaSQLStatement(ref sCmd, JoinXTabello);
            }

            if (NrDistintaBase.HasValue == true)
            {
                // The bill number goes in as an integer literal. For example, NrDistintaBase 2
                // adds AND T.NDIBA = 2, giving at most the rows with that number.
                JoinXTabello = "  AND T.NDIBA = " + NrDistintaBase.Value.ToString();
                SupportDAL.AccodaSQLStatement(ref sCmd, JoinXTabello);
            }

            JoinXTabello = @"      ORDER BY
                                        T.NDIBA";

            SupportDAL.AccodaSQLStatement(ref sCmd, JoinXTabello);

            using (SqliteCommand Cmd = SQLiteUtility.SQLiteCommand(sCmd, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(Cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(Cmd, "oarti", CodiceInternoArticoloPadre);
                // The while loop is the using body, so the reader stays open for every row and is
                // disposed afterwards.
                using (SqliteDataReader Rdr = SupportDAL.GetDataReader(Cmd))
                while (Rdr.Read())
                {
                    DistintaBase DisBas = new DistintaBase();
                    DisBas.IsArticoloDaAnagraficaProvvisori = IsArticoloDaAnagraficaProvvisori;
                    // The bill flag is stored in IsDaAnagraficaProvvisori, while the article flag
                    // keeps its own property.
                    DisBas.IsDaAnagraficaProvvisori = IsDistintaDaAnagraficaProvvisori;
                    DisBas.CodiceArticoloPadre = SQLUtility.GetString(Rdr["CARTI"]);
                    DisBas.CodiceInternoArticoloPadre = SQLUtility.GetString(Rdr["OARTI"]);
                    DisBas.DescrizioneArticoloPadre = SQLUtility.GetString(Rdr["TARTI"]);
                    DisBas.Ndiba = SQLUtility.GetInt(Rdr["NDIBA"]);
                    // NdibaTxt is a text copy of the number just read, so the two always agree for
                    // rows from this method.
                    DisBas.NdibaTxt = DisBas.Ndiba.ToString();
                    DisBas.DescrizioneDistintaBase = SQLUtility.GetString(Rdr["TDIBA"]);
                    DisBas.IsUsataXdefault = SQLUtility.GetBoolean(Rdr["BUSAT_XDEFA"]);
                    DisBas.IsUsataXVario = SQLUtility.GetBoolean(Rdr["BUSAT_XVARI"]);

                    DisBas.NDibaDiRiferimento = SQLUtility.GetIntOrNull(Rdr["NDIBA_DRIFE"]);
                    DisBas.CodiceDistintaBase = SQLUtility.GetString(Rdr["CDIBA"]);
                    DisBas.CodiceTipoDistintaBase = SQLUtility.GetString(Rdr["CTIPO_DDIBA"]);
                    DisBas.NrRevisione1 = SQLUtility.GetIntOrNull(Rdr["NREVI_DDIBA_1"]);
                    DisBas.NrRevisione2 = SQLUtility.GetIntOrNull(Rdr["NREVI_DDIBA_2"]);
                    DisBas.CodiceTipoLegame = SQLUtility.GetString(Rdr["CTIPO_DLEGA"]);

                    LstDistBase.Add(DisBas);
                }
            }
            return LstDistBase;
        }

        /// <summary>
        /// Looks up a single barcode string for the current company in MYBARCOD. A Barcode object
        /// is always returned, with CodiceBarcode set to the input. The remaining fields are filled
        /// only when a row is found, so an unknown barcode yields an object whose article code was
        /// never assigned.
        /// </summary>
        public Barcode GetBarcode(string StringaBarcode)
        {
            Barcode BarCod = new Barcode();
            BarCod.CodiceBarcode = StringaBarcode;
            using (SqliteCommand Cmd = SQLiteUtility.SQLiteCommand(@" SELECT 
						                                BAR.OARTI
					                                   ,BAR.NTAGL
					                                   ,BAR.CCOLO
					                                   ,BAR.CFORM
					                                   ,BAR.CFOND
					                                   ,BAR.CIMBA
					                                FROM 
						                                MYBARCOD BAR      
					                                WHERE 
						                                BAR.CSOCI = @csoci
					                                AND BAR.CBARX = @cbarx", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(Cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(Cmd, "cbarx", StringaBarcode);
                // The using body is the if statement below, so the reader is disposed once the
                // first row is copied.
                using (SqliteDataReader Rdr = SupportDAL.GetDataReader(Cmd))

                if (Rdr.HasRows)
                {
                    // Only the first matching row is used. Any further rows with the same barcode
                    // are ignored.
                    Rdr.Read();
                    BarCod.CodiceColore = SQLUtility.GetString(Rdr["CCOLO"]);
                    BarCod.CodiceForma = SQLUtility.GetString(Rdr["CFORM"]);
                    BarCod.CodiceInternoArticolo = SQLUtility.GetString(Rdr["OARTI"]);
                    BarCod.IdTagliaAlternativo = SQLUtility.GetIntWithNulleq0(Rdr["NTAGL"]);
                    BarCod.CodiceFondo = SQLUtility.GetString(Rdr["CFOND"]);
                    BarCod.CodiceImballo = SQLUtility.GetString(Rdr["CIMBA"]);
                }
            }
            return BarCod;
        }

        /// <summary>
        /// Returns every barcode of one internal article code for the current company, or an empty
        /// list when there are none.
        /// </summary>
        public List<Barcode> GetListaBarcode(string CodiceInternoArticolo)
        {
            //Acquisizione da DB del Barcode associato all'articolo
            List<Barcode> X = new List<Barcode>();
            using (SqliteCommand Cmd = SQLiteUtility.SQLiteCommand(@" SELECT 
						                                     BAR.CBARX
					                                        ,BAR.NTAGL
					                                        ,BAR.CCOLO
					                                        ,BAR.CFORM
					                                        ,BAR.CFOND
					                                        ,BAR.CIMBA
                                                            ,BAR.BBARX_SAZIE
					                                FROM 
						                                MYBARCOD BAR      
					                                WHERE 
						                                BAR.CSOCI = @csoci
					                                AND BAR.OARTI = @oarti", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(Cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(Cmd, "oarti", CodiceInternoArticolo);


                // The using statement's body is the while loop, which consumes all rows before the
                // reader is disposed.
                using (SqliteDataReader Rdr = SupportDAL.GetDataReader(Cmd))

                while (Rdr.Read())
                {
                    Barcode Bar = new Barcode()
                    {
                        CodiceBarcode = SQLUtility.GetString(Rdr["CBARX"])
                        ,
                        IdTagliaAlternativo = SQLUtility.GetIntWithNulleq0(Rdr["NTAGL"])
                        ,
                        CodiceColore = SQLUtility.GetString(Rdr["CCOLO"])
                        ,
                        CodiceForma = SQLUtility.GetString(Rdr["CFORM"])
                        ,
                        CodiceFondo = SQLUtility.GetString(Rdr["CFOND"])
                        ,
                        CodiceImballo = SQLUtility.GetString(Rdr["CIMBA"])
                        ,
                        IsBarcodeAziendale = SQLUtility.GetBoolean(Rdr["BBARX_SAZIE"])
                        ,
                        CodiceInternoArticolo = CodiceInternoArticolo
                    };
                    X.Add(Bar);
                }
            }
            return X;
        }

        /// <summary>
        /// Loads every row of MYARTMAG as Art objects, for use as the source of a search index.
        /// This query has no company or BDELE filter, so articles of all companies are returned.
        /// </summary>
        public List<Art> GetListaArtLucene()
        {
            List<Art> LstArt = new List<Art>();
            using (SqliteCommand Cmd = SQLiteUtility.SQLiteCommand(@"SELECT
                                      ART.OARTI
                                     ,ART.CARTI
                                     ,ART.TARTI
                                     ,ART.CARTI_SESTE
                                     ,ART.CTIPO_DARTI
                                     ,ART.BINSE_INOCL
                                  FROM
                                      MYARTMAG ART", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // Unlike the other methods, the reader is opened with ExecuteReader directly and
                // closed explicitly, and it is not wrapped in using.
                SqliteDataReader Rdr = Cmd.ExecuteReader();
                // Column ordinals are looked up once before the loop, so each row is read by index
                // rather than by name.
                int ColonnaOarti = Rdr.GetOrdinal("OARTI");
                int ColonnaCarti = Rdr.GetOrdinal("CARTI");
                int ColonnaTarti = Rdr.GetOrdinal("TARTI");
                int ColonnaCarti_seste = Rdr.GetOrdinal("CARTI_SESTE");
                int ColonnaCtipo_darti = Rdr.GetOrdinal("CTIPO_DARTI");
                int ColonnaBinse_inocl = Rdr.GetOrdinal("BINSE_INOCL");

                while (Rdr.Read())
                {
                    Art A = new Art();
                    // A NULL text column becomes String.Empty, so no string field of Art is left
                    // null by this method.
                    A.Oarti = Rdr[ColonnaOarti] == DBNull.Value ? String.Empty : Convert.ToString(Rdr[ColonnaOarti]);
                    A.Carti = Rdr[ColonnaCarti] == DBNull.Value ? String.Empty : Convert.ToString(Rdr[ColonnaCarti]);
                    A.Tarti = Rdr[ColonnaTarti] == DBNull.Value ? String.Empty : Convert.ToString(Rdr[ColonnaTarti]);
                    A.Carti_seste = Rdr[ColonnaCarti_seste] == DBNull.Value ? String.Empty : Convert.ToString(Rdr[ColonnaCarti_seste]);
                    A.Ctipo_darti = Rdr[ColonnaCtipo_darti] == DBNull.Value ? String.Empty : Convert.ToString(Rdr[ColonnaCtipo_darti]);
                    // Binse_inocl is true only when the column is non-null and its text is exactly
                    // "S". Lowercase "s" or any other value gives false.
                    A.Binse_inocl = Rdr[ColonnaBinse_inocl] != DBNull.Value && Convert.ToString(Rdr[ColonnaBinse_inocl]) == "S" ? true : false;
                    LstArt.Add(A);
                }
                // The reader is closed here, before the command is disposed at the end of the
                // using block.
                Rdr.Close();
            }
            return LstArt;
        }
    }
}
