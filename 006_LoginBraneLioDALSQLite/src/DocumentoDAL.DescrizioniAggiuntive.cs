/*
 * Reads and writes a document's additional-description rows. It also counts a document's lines,
 * totals an article's quantity in a provisional order and lists document causals. All of it goes
 * through the connection returned by SQLiteSingleConnection for Ambiente.SQLiteConnectionString.
 * Most methods take a flag that chooses between a definitive document, keyed by the
 * ChiaveDocumento's causal, year and number, and a provisional one, keyed by elaboration id and
 * progressive. The flag both picks the table in the SQL text and decides which parameters get
 * bound, so the two must stay in step. InsertRigaDescrizioneAggiuntiva calls
 * GeIdNewRigaDescrizioneAggiuntiva to number a new row when the caller passes none, and
 * UpdateRigaDescrizioneAggiuntiva calls IsEsisteRigaDescrizioneAggiuntiva first so a missing row
 * is reported instead of silently left untouched.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using Mono.Data.Sqlite;
using System.Data.Common;
using Login.SQLite.Utility;
using Login.SQL.Utility;
using Login.BraneLio.Interface;
using Login.BraneLio.Entity;
using Login.BraneLio.DAL.Common;
using Articolo = Login.BraneLio.Entity.Articolo;

namespace Login.BraneLio.DAL.SQLite
{
    /// <summary>
    /// Data access layer per la tabella MY_TDOCUMENTO
    /// </summary>
    public partial class DocumentoDAL : IDocumentoDAL
    {
        #region IDocumentoDAL Members
        /// <summary>
        /// Restituisce il numero di righe del documento
        /// </summary>
        public int GetNumeroRighe(bool IsDefinitivoOProvvisorio, int IdElaborazione, int ProgressivoElaborazione, ChiaveDocumento PkDoc)
        {
            // Holds the count; it stays 0 if the reader yields no row.
            Int32 Righe = 0;

            string _SQLselect = @"SELECT
                                              IFNULL(COUNT(*),0) AS NRRIG";
            string _SQLaccoda = string.Empty;
            // True counts lines of the definitive document in MYORCLRI by causal, year and number;
            // false counts lines of the provisional document in A_MYRIGDOC by elaboration id and
            // progressive. In both cases only rows whose NRIGA_DDOCU_R is null or 0 are counted.
            if (IsDefinitivoOProvvisorio == true)
            {
                _SQLaccoda = @"  FROM 
                                              MYORCLRI RIG
                                          WHERE  
                                              RIG.CSOCI = @csoci
                                          AND RIG.CCAUS_SDOCU = @ccaus_sdocu
                                          AND RIG.YCALE = @ycale
                                          AND RIG.NPROT_DDOCU = @nprot_ddocu
										  AND IFNULL(RIG.NRIGA_DDOCU_R,0) = 0 ";
            }
            else
            {
                _SQLaccoda = @"  FROM
                                              A_MYRIGDOC RIG
                                          WHERE  
                                              RIG.CSOCI = @csoci
                                          AND RIG.OELEN = @oelen
                                          AND RIG.NPROG_IELEN = @nprog_ielen
										  AND IFNULL(RIG.NRIGA_DDOCU_R,0) = 0";
            }
            // Joins the select list with the chosen FROM/WHERE tail into _SQLselect, which is
            // passed by ref so the combined text is what the command below runs.
            SupportDAL.AccodaSQLStatement(ref _SQLselect, _SQLaccoda);

            // The command runs on the shared connection; the using block disposes only the
            // command, which does not close that connection.
            using (SqliteCommand _SQLiteCommand = SQLiteUtility.SQLiteCommand(_SQLselect, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                //Parametri 
                SupportDAL.AddParameter(_SQLiteCommand, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                // Only the placeholders of the branch chosen above are bound, so this condition
                // must mirror the one that built the SQL, or the query would run with unbound
                // parameters.
                if (IsDefinitivoOProvvisorio == true)
                {
                    SupportDAL.AddParameter(_SQLiteCommand, "ccaus_sdocu", PkDoc.CausaleDocumento);
                    SupportDAL.AddParameter(_SQLiteCommand, "ycale", PkDoc.AnnoDocumento);
                    SupportDAL.AddParameter(_SQLiteCommand, "nprot_ddocu", PkDoc.NumeroDocumento);
                }
                else
                {

                    SupportDAL.AddParameter(_SQLiteCommand, "oelen", IdElaborazione);
                    SupportDAL.AddParameter(_SQLiteCommand, "nprog_ielen", ProgressivoElaborazione);
                }

                using (SqliteDataReader reader = SupportDAL.GetDataReader(_SQLiteCommand))
                {
                    // COUNT(*) returns one row even when nothing matches, so NRRIG is then 0. For
                    // example, a provisional document with 3 lines, one of which has a nonzero
                    // NRIGA_DDOCU_R, gives 2.
                    if (reader.HasRows == true)
                    {
                        reader.Read();
                        Righe = Convert.ToInt32(reader["NRRIG"]);
                    }
                }
            }
            return Righe;
        }

        /// <summary>
        /// Restituisce la quantità complessiva dell'articolo (e del lotto) nell'ordine provvisorio
        /// </summary>
        public Decimal QtaArticoloLottoInOrdineProvvisorio(Int32 IdElaborazione, Int32 ProgressivoElaborazione, Articolo art, Lotto LottoCorrente)
        {
            // The sum is built in C# from each matching line's quantity rather than with SQL SUM;
            // it is 0 when no line matches.
            Decimal QtaComplessiva = 0;

            string _SQLselect = @"SELECT
                                              RIG.QMOMA AS QMOMA
                                          FROM 
                                              A_MYRIGDOC RIG
                                          WHERE  
                                              RIG.CSOCI = @csoci
                                          AND RIG.OELEN = @oelen
                                          AND RIG.NPROG_IELEN = @nprog_ielen
                                          AND RIG.OARTI = @oarti";
            // With a valued lot, two extra conditions limit the match to that lot type and code;
            // without one, every line of the article counts whatever its lot. The same check
            // before binding must give the same answer, or the added placeholders would be left
            // unbound.
            if (Lotto.IsLottoValorizzato(LottoCorrente) == true)
            {
                string _SQLaccoda = string.Empty;
                _SQLaccoda = string.Format(@"AND RIG.CTIPO_DLOTT = @ctipo_dlott");
                SupportDAL.AccodaSQLStatement(ref _SQLselect, _SQLaccoda);
                _SQLaccoda = string.Format(@"AND RIG.CLOTT = @clott");
                SupportDAL.AccodaSQLStatement(ref _SQLselect, _SQLaccoda);
            }

            using (SqliteCommand _SQLiteCommand = SQLiteUtility.SQLiteCommand(_SQLselect, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                //Parametri 
                SupportDAL.AddParameter(_SQLiteCommand, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(_SQLiteCommand, "oelen", IdElaborazione);
                SupportDAL.AddParameter(_SQLiteCommand, "nprog_ielen", ProgressivoElaborazione);
                SupportDAL.AddParameter(_SQLiteCommand, "oarti", art.CodiceInterno);
                // Binds the lot parameters only when the lot conditions were appended above.
                if (Lotto.IsLottoValorizzato(LottoCorrente) == true)
                {
                    SupportDAL.AddParameter(_SQLiteCommand, "ctipo_dlott", LottoCorrente.TipoLotto);
                    SupportDAL.AddParameter(_SQLiteCommand, "clott", LottoCorrente.CodiceLotto);
                }

                using (SqliteDataReader reader = SupportDAL.GetDataReader(_SQLiteCommand))
                {
                    while (reader.Read())
                    {
                        // Adds each line's quantity, e.g. lines of 5 and 2.5 give 7.5. Each QMOMA
                        // must be non-null, because Convert.ToDecimal throws on DBNull.
                        QtaComplessiva = QtaComplessiva + Convert.ToDecimal(reader["QMOMA"]);
                    }
                }
            }
            return QtaComplessiva;
        }

        /// <summary>
        /// Inserisce una riga descrizione aggiuntiva
        /// </summary>
        public void InsertRigaDescrizioneAggiuntiva(int IdElaborazione, int ProgressivoElaborazione, int IdRiga, ref int IdRigaDescrizioneAggiuntiva,
                                                    string Descrizione, String TipoDescrizioneAggiuntiva)
        {
            // A zero or negative id asks for automatic numbering. The number assigned is written
            // back through the ref parameter, so the caller learns the id actually stored, e.g. 30
            // when the line's current highest id is 20.
            if (IdRigaDescrizioneAggiuntiva <= 0)
            {
                IdRigaDescrizioneAggiuntiva = GeIdNewRigaDescrizioneAggiuntiva(IdElaborazione, ProgressivoElaborazione, IdRiga);
            }
            // A null or empty type is stored as "0", the same default
            // GetRigheDescrizioneAggiuntiva applies when reading.
            if (String.IsNullOrEmpty(TipoDescrizioneAggiuntiva) == true)
            {
                TipoDescrizioneAggiuntiva = "0";
            }

            // The date column is filled by SQLite with its local time at insert rather than by a
            // value from C#.
            using (SqliteCommand _SQLiteCommand = SQLiteUtility.SQLiteCommand(@" INSERT INTO 
                                                A_MYDEADOC
                                                ( CSOCI
                                                 ,OELEN
                                                 ,NPROG_IELEN
                                                 ,NRIGA_DDOCU
                                                 ,NRIGA_DDEAG
                                                 ,TRIGA_DDEAG
                                                 ,CALLE
                                                 ,CDIVI
                                                 ,CUSER
                                                 ,DAGGI
                                                 ,BTIPO_DDEAG
                                                )
                                                VALUES
                                                ( @csoci
                                                 ,@oelen
                                                 ,@nprog_ielen
                                                 ,@nriga_ddocu
                                                 ,@nriga_ddeag
                                                 ,@triga_ddeag
                                                 ,@calle
                                                 ,@cdivi
                                                 ,@cuser
                                                 ,DATETIME('NOW', 'LOCALTIME')
                                                 ,@btipo_ddeag                                          
                                                )    ", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // CALLE and CDIVI are always written as 0 and "0", and CUSER takes the current
                // user's internal code; the update below writes the same values.
                int _Calle = 0;
                //Parametri
                SupportDAL.AddParameter(_SQLiteCommand, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(_SQLiteCommand, "oelen", IdElaborazione);
                SupportDAL.AddParameter(_SQLiteCommand, "nprog_ielen", ProgressivoElaborazione);
                SupportDAL.AddParameter(_SQLiteCommand, "nriga_ddocu", IdRiga);
                SupportDAL.AddParameter(_SQLiteCommand, "nriga_ddeag", IdRigaDescrizioneAggiuntiva);
                SupportDAL.AddParameter(_SQLiteCommand, "triga_ddeag", Descrizione);
                SupportDAL.AddParameter(_SQLiteCommand, "calle", _Calle);
                SupportDAL.AddParameter(_SQLiteCommand, "cdivi", "0");
                SupportDAL.AddParameter(_SQLiteCommand, "cuser", Ambiente.UtenteCorrente.CodiceInterno);
                SupportDAL.AddParameter(_SQLiteCommand, "btipo_ddeag", TipoDescrizioneAggiuntiva);

                _SQLiteCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Restituisce false se la riga non è stata aggiornata perchè non esiste.
        /// </summary>
        public Boolean UpdateRigaDescrizioneAggiuntiva(int IdElaborazione, int ProgressivoElaborazione, int IdRiga, int IdRigaDescrizioneAggiuntiva,
                                                     string Descrizione, String TipoDescrizioneAggiuntiva)
        {
            // The existence check comes first so the return value can tell a missing row apart.
            // Without it the UPDATE would simply match nothing and the method would still return
            // true.
            if (this.IsEsisteRigaDescrizioneAggiuntiva(IdElaborazione, ProgressivoElaborazione, IdRiga, IdRigaDescrizioneAggiuntiva) == false)
            {
                return false;
            }
            // Applies the same "0" default for an empty type as the insert.
            if (String.IsNullOrEmpty(TipoDescrizioneAggiuntiva) == true)
            {
                TipoDescrizioneAggiuntiva = "0";
            }

            // Overwrites description, type, user and date; the WHERE uses the same five columns as
            // the existence check, so it targets the row that check found.
            using (SqliteCommand _SQLiteCommand = SQLiteUtility.SQLiteCommand(@" UPDATE A_MYDEADOC SET                                                  
                                                 TRIGA_DDEAG =@triga_ddeag
                                                ,CALLE =@calle
                                                ,CDIVI =@cdivi
                                                ,CUSER =@cuser
                                                ,DAGGI =DATETIME('NOW', 'LOCALTIME')     
                                                ,BTIPO_DDEAG =@btipo_ddeag
                                            WHERE CSOCI = @csoci
                                                AND OELEN = @oelen
                                                AND NPROG_IELEN = @nprog_ielen
                                                AND NRIGA_DDOCU = @nriga_ddocu  
                                                AND NRIGA_DDEAG = @nriga_ddeag
                                            ", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                int _Calle = 0;

                //Parametri
                SupportDAL.AddParameter(_SQLiteCommand, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(_SQLiteCommand, "oelen", IdElaborazione);
                SupportDAL.AddParameter(_SQLiteCommand, "nprog_ielen", ProgressivoElaborazione);
                SupportDAL.AddParameter(_SQLiteCommand, "nriga_ddocu", IdRiga);
                SupportDAL.AddParameter(_SQLiteCommand, "nriga_ddeag", IdRigaDescrizioneAggiuntiva);
                SupportDAL.AddParameter(_SQLiteCommand, "triga_ddeag", Descrizione);
                SupportDAL.AddParameter(_SQLiteCommand, "calle", _Calle);
                SupportDAL.AddParameter(_SQLiteCommand, "cdivi", "0");
                SupportDAL.AddParameter(_SQLiteCommand, "cuser", Ambiente.UtenteCorrente.CodiceInterno);
                SupportDAL.AddParameter(_SQLiteCommand, "btipo_ddeag", TipoDescrizioneAggiuntiva);
                _SQLiteCommand.ExecuteNonQuery();
                // Reached only after the row was found to exist and the update ran.
                return true;
            }

        }


        /// <summary>
        /// Cancella le righe di descrizione aggiuntiva in un documento
        /// </summary>
        public void DeleteRigheDescrizioneAggiuntiva(bool IsDefinitivoOProvvisorio, int IdElaborazione, int ProgressivoElaborazione, ChiaveDocumento PkDoc, int IdRiga, int IdRigaRigaDescrizioneAggiuntiva)
        {

            String _SQLselect = String.Empty;

            // True deletes from MYDAORCR by the definitive document key; false deletes from
            // A_MYDEADOC by elaboration id and progressive.
            if (IsDefinitivoOProvvisorio == true)
            {
                _SQLselect = @"DELETE  FROM
                                            MYDAORCR
                                        WHERE  
                                              CSOCI = @csoci
                                          AND CCAUS_SDOCU = @ccaus_sdocu
                                          AND YCALE = @ycale
                                          AND NPROT_DDOCU = @nprot_ddocu
                                          AND (   IFNULL(@nriga_ddocu,0) = 0
                                               OR NRIGA_DDOCU = @nriga_ddocu
                                              )
                                          AND (   IFNULL(@nriga_ddeag,0) = 0
                                               OR NRIGA_DDEAG = @nriga_ddeag
                                              )";
            }
            else
            {
                _SQLselect = @"DELETE FROM
                                                A_MYDEADOC
                                            WHERE  
                                                OELEN = @oelen
                                            AND NPROG_IELEN = @nprog_ielen
                                            AND (   IFNULL(@nriga_ddocu,0) = 0
                                                 OR NRIGA_DDOCU = @nriga_ddocu
                                                )
                                            AND (   IFNULL(@nriga_ddeag,0) = 0
                                                 OR NRIGA_DDEAG = @nriga_ddeag
                                                )";
            }

            using (SqliteCommand _SQLiteCommand = SQLiteUtility.SQLiteCommand(_SQLselect, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                //Parametri 
                SupportDAL.AddParameter(_SQLiteCommand, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                if (IsDefinitivoOProvvisorio == true)
                {
                    SupportDAL.AddParameter(_SQLiteCommand, "ccaus_sdocu", PkDoc.CausaleDocumento);
                    SupportDAL.AddParameter(_SQLiteCommand, "ycale", PkDoc.AnnoDocumento);
                    SupportDAL.AddParameter(_SQLiteCommand, "nprot_ddocu", PkDoc.NumeroDocumento);
                }
                else
                {
                    SupportDAL.AddParameter(_SQLiteCommand, "oelen", IdElaborazione);
                    SupportDAL.AddParameter(_SQLiteCommand, "@nprog_ielen", ProgressivoElaborazione);
                }

                // Non-positive ids are bound as null, which the IFNULL conditions treat as "no
                // filter" on that column.
                if (IdRiga <= 0)
                {
                    SupportDAL.AddParameter(_SQLiteCommand, "@nriga_ddocu", (int?)null);
                }
                else
                {
                    SupportDAL.AddParameter(_SQLiteCommand, "@nriga_ddocu", IdRiga);
                }
                if (IdRigaRigaDescrizioneAggiuntiva <= 0)
                {
                    SupportDAL.AddParameter(_SQLiteCommand, "@nriga_ddeag", (int?)null);
                }
                else
                {
                    SupportDAL.AddParameter(_SQLiteCommand, "@nriga_ddeag", IdRigaRigaDescrizioneAggiuntiva);
                }

                _SQLiteCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Restituisce le righe di descrizione aggiuntiva in un documento
        /// </summary>
        public List<RigaDescrizioneAggiuntiva> GetRigheDescrizioneAggiuntiva(bool IsDefinitivoOProvvisorio, int IdElaborazione, int ProgressivoElaborazione, ChiaveDocumento PkDoc, int IdRiga, int IdRigaDescrizioneAggiuntiva)
        {
            // Starts empty and is returned empty when no row matches.
            List<RigaDescrizioneAggiuntiva> lstRigheDescrizioneAggiuntiva = new List<RigaDescrizioneAggiuntiva>();

            String _SQLselect = String.Empty;

            // The select list is shared by both branches and ends at FROM, so each tail begins
            // with its table name.
            _SQLselect = @"SELECT
                                     RIG.NRIGA_DDOCU
                                    ,RIG.NRIGA_DDEAG
                                    ,RIG.TRIGA_DDEAG
                                    ,RIG.BTIPO_DDEAG
                                FROM";

            string _SQLaccoda = string.Empty;
            // Here the optional filters test IS NULL, so only a null parameter disables them. The
            // binding below maps ids of 0 or less to null, so 0 and negative values both mean
            // "all".
            if (IsDefinitivoOProvvisorio == true)
            {
                _SQLaccoda = @"    MYDAORCR RIG
                                        WHERE
                                            RIG.CSOCI = @csoci
                                        AND RIG.CCAUS_SDOCU = @ccaus_sdocu
                                        AND RIG.YCALE = @ycale
                                        AND RIG.NPROT_DDOCU = @nprot_ddocu
                                        AND (   @nriga_ddocu IS NULL
                                             OR RIG.NRIGA_DDOCU = @nriga_ddocu
                                            )
                                        AND (   @nriga_ddeag IS NULL
                                             OR RIG.NRIGA_DDEAG = @nriga_ddeag
                                            )
                                        ORDER BY 
                                            RIG.NRIGA_DDEAG";
            }
            else
            {
                _SQLaccoda = @"    A_MYDEADOC RIG
                                        WHERE
                                            RIG.CSOCI = @csoci
                                        AND RIG.OELEN = @oelen
                                        AND RIG.NPROG_IELEN = @nprog_ielen
                                        AND (   @nriga_ddocu IS NULL
                                             OR RIG.NRIGA_DDOCU = @nriga_ddocu
                                            )
                                        AND (   @nriga_ddeag IS NULL
                                             OR RIG.NRIGA_DDEAG = @nriga_ddeag
                                            )
                                        ORDER BY 
                                            RIG.NRIGA_DDEAG";
            }
            // Same ref-based joining of select list and tail as in GetNumeroRighe.
            SupportDAL.AccodaSQLStatement(ref _SQLselect, _SQLaccoda);

            using (SqliteCommand _SQLiteCommand = SQLiteUtility.SQLiteCommand(_SQLselect, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                //Parametri 
                SupportDAL.AddParameter(_SQLiteCommand, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                if (IsDefinitivoOProvvisorio == true)
                {
                    SupportDAL.AddParameter(_SQLiteCommand, "ccaus_sdocu", PkDoc.CausaleDocumento);
                    SupportDAL.AddParameter(_SQLiteCommand, "ycale", PkDoc.AnnoDocumento);
                    SupportDAL.AddParameter(_SQLiteCommand, "nprot_ddocu", PkDoc.NumeroDocumento);
                }
                else
                {
                    SupportDAL.AddParameter(_SQLiteCommand, "oelen", IdElaborazione);
                    SupportDAL.AddParameter(_SQLiteCommand, "nprog_ielen", ProgressivoElaborazione);
                }

                // For example, IdRiga 0 with description id 20 returns the rows numbered 20 on any
                // line of the document, ordered by description number.
                if (IdRiga <= 0)
                {
                    SupportDAL.AddParameter(_SQLiteCommand, "nriga_ddocu", (int?)null);
                }
                else
                {
                    SupportDAL.AddParameter(_SQLiteCommand, "nriga_ddocu", IdRiga);
                }
                if (IdRigaDescrizioneAggiuntiva <= 0)
                {
                    SupportDAL.AddParameter(_SQLiteCommand, "nriga_ddeag", (int?)null);
                }
                else
                {
                    SupportDAL.AddParameter(_SQLiteCommand, "nriga_ddeag", IdRigaDescrizioneAggiuntiva);
                }

                using (SqliteDataReader reader = SupportDAL.GetDataReader(_SQLiteCommand))
                {
                    while (reader.Read())
                    {
                        RigaDescrizioneAggiuntiva _RigaDescrizioneAggiuntiva = new RigaDescrizioneAggiuntiva();
                        // Definitive rows get their own ChiaveDocumento, copied field by field
                        // from PkDoc, and zero elaboration id and progressive, so a returned key
                        // is a separate object from the caller's PkDoc. Provisional rows carry the
                        // caller's elaboration id and progressive instead.
                        if (IsDefinitivoOProvvisorio == true)
                        {
                            ChiaveDocumento _PkDocRiga = new ChiaveDocumento();
                            _PkDocRiga.CausaleDocumento = PkDoc.CausaleDocumento;
                            _PkDocRiga.AnnoDocumento = PkDoc.AnnoDocumento;
                            _PkDocRiga.NumeroDocumento = PkDoc.NumeroDocumento;
                            _RigaDescrizioneAggiuntiva.IDElaborazione = 0;
                            _RigaDescrizioneAggiuntiva.ProgressivoElaborazione = 0;
                            _RigaDescrizioneAggiuntiva.PkDocDefinitivo = _PkDocRiga;
                        }
                        else
                        {
                            _RigaDescrizioneAggiuntiva.IDElaborazione = IdElaborazione;
                            _RigaDescrizioneAggiuntiva.ProgressivoElaborazione = ProgressivoElaborazione;
                        }
                        _RigaDescrizioneAggiuntiva.IdRiga = Convert.ToInt32(reader["NRIGA_DDOCU"]);
                        _RigaDescrizioneAggiuntiva.IdRigaDescrizioneAggiuntiva = Convert.ToInt32(reader["NRIGA_DDEAG"]);
                        _RigaDescrizioneAggiuntiva.Descrizione = Convert.ToString(reader["TRIGA_DDEAG"]);
                        // An empty type read back is normalised to "0", matching what insert and
                        // update store for an empty type.
                        _RigaDescrizioneAggiuntiva.TipoDescrizioneAggiuntiva = (SQLUtility.GetString(reader["BTIPO_DDEAG"], false));
                        if (String.IsNullOrEmpty(_RigaDescrizioneAggiuntiva.TipoDescrizioneAggiuntiva) == true)
                        {
                            _RigaDescrizioneAggiuntiva.TipoDescrizioneAggiuntiva = "0";
                        }
                        lstRigheDescrizioneAggiuntiva.Add(_RigaDescrizioneAggiuntiva);
                    }
                }
            }
            return lstRigheDescrizioneAggiuntiva;
        }

        /// <summary>
        /// Verifica se la descrizione aggiuntiva esiste
        /// </summary>
        public bool IsEsisteRigaDescrizioneAggiuntiva(int IdElaborazione, int ProgressivoElaborazione, int IdRiga, int IdRigaDescrizioneAggiuntiva)
        {
            // Only the presence of a row matters; no column is read.
            using (SqliteCommand _SQLiteCommand = SQLiteUtility.SQLiteCommand(@" SELECT 1 
                                        FROM A_MYDEADOC 
                                        WHERE  CSOCI = @csoci
                                        AND OELEN = @oelen
                                        AND NPROG_IELEN = @nprog_ielen
                                        AND NRIGA_DDOCU = @nriga_ddocu
                                        AND NRIGA_DDEAG = @nriga_ddeag ", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                //Parametri
                SupportDAL.AddParameter(_SQLiteCommand, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(_SQLiteCommand, "oelen", IdElaborazione);
                SupportDAL.AddParameter(_SQLiteCommand, "nprog_ielen", ProgressivoElaborazione);
                SupportDAL.AddParameter(_SQLiteCommand, "nriga_ddocu", IdRiga);
                SupportDAL.AddParameter(_SQLiteCommand, "nriga_ddeag", IdRigaDescrizioneAggiuntiva);

                // Returns true as soon as the reader reports any row.
                using (SqliteDataReader _SQLiteDataReader = SupportDAL.GetDataReader(_SQLiteCommand))
                if (_SQLiteDataReader.HasRows == true)
                {
                    return true;
                }
                return false;
            }
        }   

        /// <summary>
        /// Ottiene un nuovo id riga descrizione aggiuntiva
        /// </summary>
        public int GeIdNewRigaDescrizioneAggiuntiva(int IdElaborazione, int ProgressivoElaborazione, int IdRiga)
        {
            int MaxNRiga = 0;
            // IFNULL(MAX(...),0) makes the query return 0 for a line with no descriptions yet, so
            // its first id becomes 10.
            using (SqliteCommand _SQLiteCommand = SQLiteUtility.SQLiteCommand(@"  SELECT 
                                                IFNULL(MAX(T0.NRIGA_DDEAG),0)
                                            FROM      
                                                A_MYDEADOC T0
                                            WHERE 
                                                T0.CSOCI = @csoci
                                            AND T0.OELEN = @oelen
                                            AND T0.NPROG_IELEN = @nprog_ielen
                                            AND T0.NRIGA_DDOCU = @nriga_ddocu", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                //Parametri 
                SupportDAL.AddParameter(_SQLiteCommand, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(_SQLiteCommand, "oelen", IdElaborazione);
                SupportDAL.AddParameter(_SQLiteCommand, "nprog_ielen", ProgressivoElaborazione);
                SupportDAL.AddParameter(_SQLiteCommand, "nriga_ddocu", IdRiga);

                object _objIdMaxRigaDescrizioneAggiuntiva = _SQLiteCommand.ExecuteScalar();

                // Falls back to 0 if ExecuteScalar returns null; otherwise the returned value is
                // converted through its string form.
                if (_objIdMaxRigaDescrizioneAggiuntiva != null)
                    MaxNRiga = Convert.ToInt32(_objIdMaxRigaDescrizioneAggiuntiva.ToString());
                else
                    MaxNRiga = 0;
            }

            // New ids step by 10 past the current highest for the line: a max of 0 gives 10, a max
            // of 30 gives 40. Ids that are not multiples of 10 still count as the max.
            return MaxNRiga + 10;
        }


        /// <summary>
        /// Verifica se una riga ha descrizioni aggiuntive
        /// </summary>
        public Boolean IsRigaConDescrizioniAggiuntive(Boolean IsDefinitivoOProvvisorio, Int32 IdElaborazione, Int32 ProgressivoElaborazione, ChiaveDocumento PkDoc, Int32 IdRiga)
        {
            Int32 Righe = 0;

            // Counts descriptions attached to one document line; the count is only compared with
            // zero at the end.
            string _SQLselect = @"SELECT
                                     IFNULL(COUNT(*),0) AS NRIGH
                                FROM";
            string _SQLaccoda = string.Empty;
            // Same table choice as the other description methods: MYDAORCR by document key for
            // definitive, A_MYDEADOC by elaboration for provisional.
            if (IsDefinitivoOProvvisorio == true)
            {
                _SQLaccoda = @"    MYDAORCR RIG
                                        WHERE
                                            RIG.CSOCI = @csoci
                                        AND RIG.CCAUS_SDOCU = @ccaus_sdocu
                                        AND RIG.YCALE = @ycale
                                        AND RIG.NPROT_DDOCU = @nprot_ddocu
                                        AND RIG.NRIGA_DDOCU = @nriga_ddocu";
            }
            else
            {
                _SQLaccoda = @"    A_MYDEADOC RIG
                                        WHERE
                                            RIG.CSOCI = @csoci
                                        AND RIG.OELEN = @oelen
                                        AND RIG.NPROG_IELEN = @nprog_ielen
                                        AND RIG.NRIGA_DDOCU = @nriga_ddocu";
            }
            SupportDAL.AccodaSQLStatement(ref _SQLselect, _SQLaccoda);

            using (SqliteCommand _SQLiteCommand = SQLiteUtility.SQLiteCommand(_SQLselect, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                //Parametri 
                SupportDAL.AddParameter(_SQLiteCommand, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                if (IsDefinitivoOProvvisorio == true)
                {
                    SupportDAL.AddParameter(_SQLiteCommand, "ccaus_sdocu", PkDoc.CausaleDocumento);
                    SupportDAL.AddParameter(_SQLiteCommand, "ycale", PkDoc.AnnoDocumento);
                    SupportDAL.AddParameter(_SQLiteCommand, "nprot_ddocu", PkDoc.NumeroDocumento);
                }
                else
                {
                    SupportDAL.AddParameter(_SQLiteCommand, "oelen", IdElaborazione);
                    SupportDAL.AddParameter(_SQLiteCommand, "nprog_ielen", ProgressivoElaborazione);
                }
                // Here the line filter is a plain equality with no null escape, so a non-positive
                // IdRiga bound as null matches no row (= NULL is never true in SQL) and the method
                // returns false.
                if (IdRiga <= 0)
                {
                    SupportDAL.AddParameter(_SQLiteCommand, "nriga_ddocu", (int?)null);
                }
                else
                {
                    SupportDAL.AddParameter(_SQLiteCommand, "nriga_ddocu", IdRiga);
                }

                using (SqliteDataReader reader = SupportDAL.GetDataReader(_SQLiteCommand))
                {
                    if (reader.HasRows == true)
                    {
                        reader.Read();
                        Righe = Convert.ToInt32(reader["NRIGH"]);
                    }
                }
            }

            // True when at least one description exists for the line.
            return Righe > 0;
        }

        /// <summary>
        /// Restituisce le causali di documento in base ai filtri
        /// </summary>
        public List<CausaleDocumento> GetCausaliDocumenti(TipoDocumento pTipoDocumento)
        {
            // Returned in causal-code order, as the ORDER BY sets.
            List<CausaleDocumento> LstCausali = new List<CausaleDocumento>();
            using (SqliteCommand _SQLiteCommand = SQLiteUtility.SQLiteCommand(@" SELECT
                                              CAD.CCAUS_SDOCU
                                              ,CAD.TCAUS_SDOCU
                                              ,CAD.BTIPO_DSAOR
                                              ,CAD.DREGI_SINIZ
                                              ,CAD.DREGI_SFINE
                                              ,CAD.CTIPO_DDOCU
                                        FROM
                                             MYCAUDOC CAD
                                        WHERE
                                             CAD.CSOCI = @csoci
                                        AND (    IFNULL(@ctipo_ddocu,0) = 0
                                             OR CAD.CTIPO_DDOCU = @ctipo_ddocu
                                            )
   
                                        ORDER BY
                                        CAD.CCAUS_SDOCU", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                //Parametri                               
                SupportDAL.AddParameter(_SQLiteCommand, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                // TipoDocumento.Nessuno binds null, which IFNULL turns into 0 and so disables the
                // type filter, returning every causal of the company. Any other value is matched
                // against CTIPO_DDOCU by the enum's integer value.
                if (pTipoDocumento == TipoDocumento.Nessuno)
                {
                    SupportDAL.AddParameter(_SQLiteCommand, "ctipo_ddocu", (string)null);
                }
                else
                {
                    SupportDAL.AddParameter(_SQLiteCommand, "ctipo_ddocu", (int)pTipoDocumento);
                }

                SqliteDataReader reader = SupportDAL.GetDataReader(_SQLiteCommand);
                while (reader.Read())
                {
                    // Each row is mapped by the shared helper
                    // Documento.GetCausaleDocumentoFromReader, and the list keeps the order the
                    // query returns.
                    CausaleDocumento causale = Login.BraneLio.DAL.Common.Documento.GetCausaleDocumentoFromReader(reader);
                    LstCausali.Add(causale);
                }
            }

            return LstCausali;
        }


        #endregion
    }
}
