/*
 * Reads article data for the current user's company from SQLite tables and maps each row into
 * entity objects or string pairs, without writing anything back. Every method builds a command on
 * the connection that SQLiteSingleConnection.GetConnection returns for the environment's
 * connection string. It binds @csoci to Ambiente.UtenteCorrente.CodiceSocietario, walks the reader
 * from SupportDAL.GetDataReader, and converts columns with the SQLUtility helpers. The methods
 * share no state beyond Ambiente and need no call order. Only
 * GetListaCodiciPadriFromCodiciFigliVarianti assembles its SQL at run time, appending an optional
 * flag filter and one numbered parameter per input code.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Mono.Data.Sqlite;
using Login.SQL.Utility;
using System.Data;
using Login.SQLite.Utility;

namespace Login.BraneLio.DAL.SQLite
{
    /// <summary>
    /// data access layer di gestione degli articoli su database di tipo SQLite
    /// </summary>
    public partial class ArticoloDAL : IArticoloDAL
    {
        /// <summary>
        /// ritorna la lista delle caratteristiche tecniche presenti sui database
        /// </summary>
        /// <returns></returns>
        public List<CaratteristicaTecnica> GetListaCaratteristicheTecniche()
        {
            // Starts empty and is returned as is when the join yields no rows; the query has no
            // ORDER BY, so items arrive in whatever order SQLite produces them.
            var result = new List<CaratteristicaTecnica>();

            // Joins three tables through the WHERE clause: articles of the company with BDELE =
            // 'S', their feature rows matched on company and article code, and the feature
            // definitions matched on company, type and parameter number. A missing NORDI_SVIDE
            // comes back as 999999999 instead of NULL. The three columns DPARA_SCTEC, QPARA_SCTEC
            // and TPARA_SCTEC are all selected because the value column is chosen per row further
            // down.
            using (var cmd = SQLiteUtility.SQLiteCommand(
@" SELECT
					    CTA.CTIPO_DARTI
					   ,CTA.OARTI   
					   ,ACT.NPARA_SCTEC
					   ,ACT.TPARA_DTPAR
					   ,ACT.BTIPO_DPARA
					   ,ACT.BPRES_SVIDE
					   ,ACT.BUTIL_XRICE
					   ,ACT.CDOMI
					   ,IFNULL(ACT.NORDI_SVIDE, 999999999) AS NORDI_SVIDE
					   ,CTA.DPARA_SCTEC
					   ,CTA.QPARA_SCTEC
					   ,CTA.TPARA_SCTEC
                       ,ACT.BDESC_XRICE_W
                       ,ACT.BUTIL_XRICE_W
					FROM
						MYCTARTI CTA
					   ,MYCTTPAR ACT
					   ,MYARTMAG ART
					WHERE
						ART.CSOCI = @csoci
					AND ART.BDELE = 'S'
					AND CTA.CSOCI = ART.CSOCI
					AND CTA.OARTI = ART.OARTI
					AND ACT.CSOCI = CTA.CSOCI
					AND ACT.CTIPO_DARTI = CTA.CTIPO_DARTI
					AND ACT.NPARA_SCTEC = CTA.NPARA_SCTEC", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                // The company code is the only filter on the whole join, so the result covers
                // every qualifying article of that company, not a single one.
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);

                var dr = SupportDAL.GetDataReader(cmd);
                while (dr.Read())
                {
                    var item = new CaratteristicaTecnica();
                    item.CodiceInternoEntita = SQLUtility.GetString(dr["OARTI"], false);
                    item.CodiceTipoEntita = SQLUtility.GetString(dr["CTIPO_DARTI"], false);
                    item.Id = SQLUtility.GetInt(dr["NPARA_SCTEC"]);
                    item.Descrizione = SQLUtility.GetString(dr["TPARA_DTPAR"], false);
                    // The raw type text is kept in a local because it is needed only to derive
                    // item.Tipo; Tipo must be set before the next call, which picks the value
                    // column from it.
                    var tipo = SQLUtility.GetString(dr["BTIPO_DPARA"], false);
                    item.Tipo = CaratteristicaTecnica.GetTipoFromString(tipo);
                    // The returned name is used as a column key on the reader, so it has to be one
                    // of the selected columns; a name outside the SELECT list would make the
                    // reader indexer fail for every row of that type.
                    var nomeColonna = CaratteristicaTecnica.GetNomeColonnaFromTipo(item.Tipo);
                    item.IsPresenteAVideo = SQLUtility.GetBoolean(dr["BPRES_SVIDE"], false, false);
                    item.IsUsatoXRicerca = SQLUtility.GetBoolean(dr["BUTIL_XRICE"], false, false);
                    item.CodiceDominio = SQLUtility.GetString(dr["CDOMI"], false);
                    // NORDI_SVIDE is never NULL here because of the IFNULL in the query, so an
                    // unset order arrives as 999999999 rather than through the helper's null case.
                    item.IdOrdinamento = SQLUtility.GetIntWithNulleq0(dr["NORDI_SVIDE"], false);
                    // The web search flag uses a different helper from the plain search flag on
                    // BUTIL_XRICE, so the two can map the same stored value differently.
                    item.IsUsatoXRicercaWeb = SQLUtility.GetBooleanWithDefaultTrue(dr["BUTIL_XRICE_W"]);
                    item.TipoUtilizzoDescrizioneEValoreXIndicizzazione = SQLUtility.GetString(dr["BDESC_XRICE_W"], false);

                    // The value object repeats the feature's Id and Tipo so it can be handled
                    // apart from its CaratteristicaTecnica.
                    var vct = new ValoreCaratteristicaTecnica();
                    vct.IDElemento = item.Id;
                    vct.Tipo = item.Tipo;
                    var val = dr[nomeColonna];
                    // DBNull.Value is turned into a C# null before SetValore, so the value object
                    // never receives the ADO.NET null marker.
                    vct.SetValore(val == DBNull.Value ? null : val);

                    item.Valore = vct;

                    result.Add(item);
                }
            }

            return result;
        }

        /// <summary>
        /// Richiede i dati estesi di un particolare articolo (tabella gerecord)
        /// -> gestiscono delle caratteristiche estese degli articoli, dove è possibile aggiungere le 30 caratteristiche nuovamente, le 10 stringa, le 10 numeriche e le 10 date.
        /// </summary>
        /// <param name="codiceInterno"></param>
        /// <returns></returns>
        public Gerecord GetDatiEstesiArticolo(String codiceInterno)
        {
            // Stays null when no MYARTMAG_EST row exists for the company and code, so callers must
            // handle a null result.
            Gerecord ret = null;

            // The table is keyed here on company and article code; CSOCI and OARTI are selected
            // but not copied into the result.
            string query =
            @"SELECT 
                                            CSOCI 
                                            ,OARTI
                                            ,NUM01
                                            ,NUM02
                                            ,NUM03
                                            ,NUM04
                                            ,NUM05
                                            ,NUM06
                                            ,NUM07
                                            ,NUM08
                                            ,NUM09
                                            ,NUM10
                                            ,TTE01
                                            ,TTE02
                                            ,TTE03
                                            ,TTE04
                                            ,TTE05
                                            ,TTE06
                                            ,TTE07
                                            ,TTE08
                                            ,TTE09
                                            ,TTE10
                                            ,DAT01
                                            ,DAT02
                                            ,DAT03
                                            ,DAT04
                                            ,DAT05
                                            ,DAT06
                                            ,DAT07
                                            ,DAT08
                                            ,DAT09
                                            ,DAT10
                                    FROM 
                                            MYARTMAG_EST
                                    WHERE 
                                            CSOCI = @csoci
                                            AND OARTI = @oarti";

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(query, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                // Both parameters must be bound before the reader is opened, since the query has
                // two placeholders.
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "oarti", codiceInterno);

                SqliteDataReader dr = SupportDAL.GetDataReader(cmd);
                // Each row read replaces ret with a new Gerecord, so if more than one row matched,
                // only the last one is returned.
                while (dr.Read())
                {
                    ret = new Gerecord();
                    // The ten text columns TTE01..TTE10 fill Alfa01..Alfa10 in order. Dates and
                    // numbers below use their own helpers, matching the number-to-property pattern
                    // of the text columns.
                    ret.Alfa01 = SQLUtility.GetString(dr["TTE01"], false);
                    ret.Alfa02 = SQLUtility.GetString(dr["TTE02"], false);
                    ret.Alfa03 = SQLUtility.GetString(dr["TTE03"], false);
                    ret.Alfa04 = SQLUtility.GetString(dr["TTE04"], false);
                    ret.Alfa05 = SQLUtility.GetString(dr["TTE05"], false);
                    ret.Alfa06 = SQLUtility.GetString(dr["TTE06"], false);
                    ret.Alfa07 = SQLUtility.GetString(dr["TTE07"], false);
                    ret.Alfa08 = SQLUtility.GetString(dr["TTE08"], false);
                    ret.Alfa09 = SQLUtility.GetString(dr["TTE09"], false);
                    ret.Alfa10 = SQLUtility.GetString(dr["TTE10"], false);
                    // DAT01..DAT10 go to Date01..Date10 through GetDateTimeWithNulleqMinValue.
                    ret.Date01 = SQLUtility.GetDateTimeWithNulleqMinValue(dr["DAT01"]);
                    ret.Date02 = SQLUtility.GetDateTimeWithNulleqMinValue(dr["DAT02"]);
                    ret.Date03 = SQLUtility.GetDateTimeWithNulleqMinValue(dr["DAT03"]);
                    ret.Date04 = SQLUtility.GetDateTimeWithNulleqMinValue(dr["DAT04"]);
                    ret.Date05 = SQLUtility.GetDateTimeWithNulleqMinValue(dr["DAT05"]);
                    ret.Date06 = SQLUtility.GetDateTimeWithNulleqMinValue(dr["DAT06"]);
                    ret.Date07 = SQLUtility.GetDateTimeWithNulleqMinValue(dr["DAT07"]);
                    ret.Date08 = SQLUtility.GetDateTimeWithNulleqMinValue(dr["DAT08"]);
                    ret.Date09 = SQLUtility.GetDateTimeWithNulleqMinValue(dr["DAT09"]);
                    ret.Date10 = SQLUtility.GetDateTimeWithNulleqMinValue(dr["DAT10"]);
                    // NUM01..NUM10 go to Nume01..Nume10 through GetDecimalOrNull.
                    ret.Nume01 = SQLUtility.GetDecimalOrNull(dr["NUM01"]);
                    ret.Nume02 = SQLUtility.GetDecimalOrNull(dr["NUM02"]);
                    ret.Nume03 = SQLUtility.GetDecimalOrNull(dr["NUM03"]);
                    ret.Nume04 = SQLUtility.GetDecimalOrNull(dr["NUM04"]);
                    ret.Nume05 = SQLUtility.GetDecimalOrNull(dr["NUM05"]);
                    ret.Nume06 = SQLUtility.GetDecimalOrNull(dr["NUM06"]);
                    ret.Nume07 = SQLUtility.GetDecimalOrNull(dr["NUM07"]);
                    ret.Nume08 = SQLUtility.GetDecimalOrNull(dr["NUM08"]);
                    ret.Nume09 = SQLUtility.GetDecimalOrNull(dr["NUM09"]);
                    ret.Nume10 = SQLUtility.GetDecimalOrNull(dr["NUM10"]);
                }

                // Returning inside the using block still disposes the command once the value is
                // handed back.
                return ret;
            }
        }

        /// <summary>
        /// ritorna la lista dei codici articoli delle varianti partendo dal codice padre
        /// </summary>
        /// <param name="codiceInternoPadre"></param>
        /// <returns></returns>
        public List<string> GetListaCodiciVariantiFigliFromCodicePadre(string codiceInternoPadre)
        {
            // Empty when the parent has no qualifying variants.
            var result = new List<string>();

            // Selects articles whose OARTI_XVARI_R points at the given parent and whose
            // BUSAT_XVARI, BDELE and BINSE_INOCL are all 'S'. Unlike
            // GetListaCodiciPadriFromCodiciFigliVarianti, it does not exclude a row whose OARTI
            // equals its own OARTI_XVARI_R, so a parent that references itself is returned among
            // its variants.
            using (var cmd = SQLiteUtility.SQLiteCommand(
                                @" SELECT
                                        A.OARTI
                                    FROM
                                        MYARTMAG A
                                    WHERE
                                        A.CSOCI = @csoci
                                    AND A.OARTI_XVARI_R = @oarti
                                    AND A.BUSAT_XVARI = 'S'
                                    AND A.BDELE = 'S'
                                    AND A.BINSE_INOCL = 'S'", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "oarti", codiceInternoPadre);

                var dr = SupportDAL.GetDataReader(cmd);
                while (dr.Read())
                {
                    // Convert.ToString turns a DBNull into an empty string, so a null code reaches
                    // the check below as text instead of throwing.
                    var codInterno = Convert.ToString(dr["OARTI"]);
                    // Codes that Utility.IsCodiceValorizzato rejects are dropped, so the list can
                    // be shorter than the number of rows read.
                    if (Utility.IsCodiceValorizzato(codInterno))
                        result.Add(codInterno);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns every group-to-article link of the company as pairs, with Valore1 the group code
        /// (cgrup_darti) and Valore2 the article code (oarti).
        /// </summary>
        public List<CoppiaStringhe> GetListaCompletaArticoliXgruppi()
        {
            var listaCompleta = new List<CoppiaStringhe>();
            string query = @"select
                                       axu.cgrup_darti
                                      ,axu.oarti
                                   from
                                       myarxgru axu
                                   where
                                       axu.csoci = @csoci";

            using (var cmd = SQLiteUtility.SQLiteCommand(query, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                // Text is set explicitly; the statement is plain SQL, not a stored procedure name.
                cmd.CommandType = CommandType.Text;

                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);

                var dr = SupportDAL.GetDataReader(cmd);
                while (dr.Read())
                {
                    var item = new CoppiaStringhe();

                    // Columns are read by position, so reordering the SELECT list would swap group
                    // and article in every pair.
                    item.Valore1 = SQLUtility.GetString(dr[0], false);
                    item.Valore2 = SQLUtility.GetString(dr[1], false);

                    listaCompleta.Add(item);
                }
            }

            return listaCompleta;
        }

        /// <summary>
        /// Returns every barcode row of the company as pairs. The order is the reverse of
        /// GetListaCompletaArticoliXgruppi: Valore1 is the article code and Valore2 the barcode, so
        /// an article with two barcodes yields two pairs with the same Valore1.
        /// </summary>
        public List<CoppiaStringhe> GetBarcodes()
        {
            var listaCompleta = new List<CoppiaStringhe>();

            string query = @"select
                                       bar.oarti
                                      ,bar.cbarx
                                   from
                                       mybarcod bar
                                   where
                                       bar.csoci = @csoci";

            using (var cmd = SQLiteUtility.SQLiteCommand(query, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);

                var dr = SupportDAL.GetDataReader(cmd);
                while (dr.Read())
                {
                    var item = new CoppiaStringhe();

                    // Read by position like the group method, so the SELECT order oarti, cbarx
                    // fixes which value lands in Valore1.
                    item.Valore1 = SQLUtility.GetString(dr[0], false);
                    item.Valore2 = SQLUtility.GetString(dr[1], false);

                    listaCompleta.Add(item);
                }
            }

            return listaCompleta;
        }

        /// <summary>
        /// ritorna l'elenco delle coppie:
        ///     Valore1 -> cod. articolo variante
        ///     Valore2 -> cod. articolo padre
        /// </summary>
        /// <param name="codiciInterniFigli"></param>
        /// <param name="isArticoliInseribiliInOrdine"></param>
        /// <returns></returns>
        public List<CoppiaStringhe> GetListaCodiciPadriFromCodiciFigliVarianti(List<string> codiciInterniFigli, bool? isArticoliInseribiliInOrdine)
        {
            // Empty when none of the given codes belongs to a variant whose parent differs from
            // itself.
            var result = new List<CoppiaStringhe>();

            // The base query keeps only rows whose code differs from OARTI_XVARI_R, so a parent
            // that references itself never appears as its own variant. Further conditions are
            // appended to this string before the command is created.
            string query =
                            @"SELECT
                                       ART.OARTI,
                                       ART.OARTI_XVARI_R
                                   FROM
                                       MYARTMAG ART
                                   WHERE
                                       ART.CSOCI = @csoci
                                   AND ART.OARTI <> ART.OARTI_XVARI_R ";

            // A null flag adds no filter on BINSE_INOCL. true keeps rows where the flag is 'S' or
            // NULL, because IFNULL maps NULL to 'S'; false keeps only rows where it is 'N'. For
            // example, a variant with BINSE_INOCL NULL is returned for true and for null, but not
            // for false.
            if (isArticoliInseribiliInOrdine.HasValue)
            {
                string condizioneInseribili = isArticoliInseribiliInOrdine.Value ?
                            " AND IFNULL(ART.BINSE_INOCL,'S') = 'S' "
                            : " AND IFNULL(ART.BINSE_INOCL,'S') = 'N' ";

                // The condition is added to the query before the IN clause, so the final text
                // reads base query, optional flag filter, then the code list.
                SupportDAL.AccodaSQLStatement(ref query, condizioneInseribili);
            }


            // Builds one numbered placeholder per code. For three codes the clause becomes "AND
            // ART.OARTI IN ( @oarti0 ,@oarti1 ,@oarti2 )", and the binding loop further down must bind the same
            // names in the same order.
            string segnaposto = string.Empty;
            var clausolaIn = "AND ART.OARTI IN ( ";
            int i = 0;
            // codiciInterniFigli must not be null, since foreach over a null list throws. With an
            // empty list the clause gets no placeholders, and only @csoci is bound.
            foreach (var item in codiciInterniFigli)
            {
                segnaposto = "@oarti" + i.ToString();

                if (i > 0)
                    segnaposto = "," + segnaposto;

                i++;

                SupportDAL.AccodaSQLStatement(ref clausolaIn, segnaposto);
            }

            // Closes the parenthesis on a new line after the last placeholder.
            clausolaIn = $"{clausolaIn}\r\n) ";

            SupportDAL.AccodaSQLStatement(ref query, clausolaIn);

            using (var cmd = SQLiteUtility.SQLiteCommand(query, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);

                // j runs over the same list in the same order as i did while building the clause,
                // so parameter oarti2 holds the third code just as placeholder @oarti2 expects.
                for (int j = 0; j < codiciInterniFigli.Count; j++)
                    SupportDAL.AddParameter(cmd, "oarti" + j.ToString(), codiciInterniFigli[j]);

                var dr = SupportDAL.GetDataReader(cmd);
                // One pair is added per matching row; codes not found, or filtered out by the
                // conditions above, simply produce no pair, so the result can be shorter than the
                // input.
                while (dr.Read())
                {
                    var item = new CoppiaStringhe();

                    item.Valore1 = SQLUtility.GetString(dr["OARTI"], false);//cod. variante
                    item.Valore2 = SQLUtility.GetString(dr["OARTI_XVARI_R"], false);//cod. padre

                    result.Add(item);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the 58 label/value pairs stored for one article in MYARTCAR, with Valore1 from
        /// FRETnn and Valore2 from FREVnn.
        /// </summary>
        public CaratteristicheEsteseArticolo01 GetCaratteristicheEsteseArticolo01(String CodiceInterno)
        {
            // Created up front with CodiceInterno and an empty list, so the method never returns
            // null. When no row matches, the caller gets the object with zero pairs, unlike
            // GetDatiEstesiArticolo, which returns null.
            CaratteristicheEsteseArticolo01 ret = new CaratteristicheEsteseArticolo01();
            ret.CodiceInterno = CodiceInterno;
            ret.ListaCaratteristicheEstese = new List<CoppiaStringhe>();

            // One list collects the pairs of every row read. With a single matching row it ends
            // with exactly 58 entries; with more rows the pairs of each row are appended after the
            // previous ones.
            var lst = new List<CoppiaStringhe>();

            string query =
            @"SELECT
                                       ART.OARTI,
                                       ART.FRET01,
                                       ART.FREV01,
                                       ART.FRET02,
                                       ART.FREV02,
                                       ART.FRET03,
                                       ART.FREV03,
                                       ART.FRET04,
                                       ART.FREV04,
                                       ART.FRET05,
                                       ART.FREV05,
                                       ART.FRET06,
                                       ART.FREV06,
                                       ART.FRET07,
                                       ART.FREV07,
                                       ART.FRET08,
                                       ART.FREV08,
                                       ART.FRET09,
                                       ART.FREV09,
                                       ART.FRET10,
                                       ART.FREV10,
                                       ART.FRET11,
                                       ART.FREV11,
                                       ART.FRET12,
                                       ART.FREV12,
                                       ART.FRET13,
                                       ART.FREV13,
                                       ART.FRET14,
                                       ART.FREV14,
                                       ART.FRET15,
                                       ART.FREV15,
                                       ART.FRET16,
                                       ART.FREV16,
                                       ART.FRET17,
                                       ART.FREV17,
                                       ART.FRET18,
                                       ART.FREV18,
                                       ART.FRET19,
                                       ART.FREV19,
                                       ART.FRET20,
                                       ART.FREV20,
                                       ART.FRET21,
                                       ART.FREV21,
                                       ART.FRET22,
                                       ART.FREV22,
                                       ART.FRET23,
                                       ART.FREV23,
                                       ART.FRET24,
                                       ART.FREV24,
                                       ART.FRET25,
                                       ART.FREV25,
                                       ART.FRET26,
                                       ART.FREV26,
                                       ART.FRET27,
                                       ART.FREV27,
                                       ART.FRET28,
                                       ART.FREV28,
                                       ART.FRET29,
                                       ART.FREV29,
                                       ART.FRET30,
                                       ART.FREV30,
                                       ART.FRET31,
                                       ART.FREV31,
                                       ART.FRET32,
                                       ART.FREV32,
                                       ART.FRET33,
                                       ART.FREV33,
                                       ART.FRET34,
                                       ART.FREV34,
                                       ART.FRET35,
                                       ART.FREV35,
                                       ART.FRET36,
                                       ART.FREV36,
                                       ART.FRET37,
                                       ART.FREV37,
                                       ART.FRET38,
                                       ART.FREV38,
                                       ART.FRET39,
                                       ART.FREV39,
                                       ART.FRET40,
                                       ART.FREV40,
                                       ART.FRET41,
                                       ART.FREV41,
                                       ART.FRET42,
                                       ART.FREV42,
                                       ART.FRET43,
                                       ART.FREV43,
                                       ART.FRET44,
                                       ART.FREV44,
                                       ART.FRET45,
                                       ART.FREV45,
                                       ART.FRET46,
                                       ART.FREV46,
                                       ART.FRET47,
                                       ART.FREV47,
                                       ART.FRET48,
                                       ART.FREV48,
                                       ART.FRET49,
                                       ART.FREV49,
                                       ART.FRET50,
                                       ART.FREV50,
                                       ART.FRET51,
                                       ART.FREV51,
                                       ART.FRET52,
                                       ART.FREV52,
                                       ART.FRET53,
                                       ART.FREV53,
                                       ART.FRET54,
                                       ART.FREV54,
                                       ART.FRET55,
                                       ART.FREV55,
                                       ART.FRET56,
                                       ART.FREV56,
                                       ART.FRET57,
                                       ART.FREV57,
                                       ART.FRET58,
                                       ART.FREV58
                                   FROM
                                       MYARTCAR ART
                                   WHERE
                                       ART.CSOCI = @csoci
                                   AND ART.OARTI = @oarti";

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(query, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                // Both placeholders of the query are bound here: the company code and the article
                // code passed by the caller.
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "oarti", CodiceInterno);

                SqliteDataReader dr = SupportDAL.GetDataReader(cmd);
                while (dr.Read())
                {
                    // Builds the two-digit column suffix by hand: for i = 7 the names are FRET07
                    // and FREV07, for i = 23 they are FRET23 and FREV23. The upper bound 58 must
                    // match the last column pair in the SELECT list, or the reader indexer fails
                    // on a name that was not selected.
                    for (int i = 1; i <= 58; i++)
                    {
                        String field1;
                        String field2;
                        if (i < 10)
                        {
                            field1 = "FRET0" + i.ToString();
                            field2 = "FREV0" + i.ToString();
                        }
                        else
                        {
                            field1 = "FRET" + i.ToString();
                            field2 = "FREV" + i.ToString();
                        }

                        CoppiaStringhe cop = new CoppiaStringhe();
                        // Label and value of the same number go into one pair, so the position in
                        // the list (0 to 57) corresponds to column number 1 to 58.
                        cop.Valore1 = SQLUtility.GetString(dr[field1], false);
                        cop.Valore2 = SQLUtility.GetString(dr[field2], false);
                        lst.Add(cop);
                    }
                    // Assigned after each row, pointing the result at the shared list; before any
                    // row is read, the empty list set at construction remains.
                    ret.ListaCaratteristicheEstese = lst;
                }

                // Returned from inside the using block, so the command is disposed after the
                // result is handed back.
                return ret;
            }
        }
    }
}
