using System;
using System.Collections.Generic;
using Login.SQL.Utility;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.SQLite.Utility;
using Mono.Data.Sqlite;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class ArticoloDAL : IArticoloDAL
    {

        /// <summary>
        /// Ritorna la lista di imballi/confioni/pezzature, da utilizzare per l'impostazione delle quantità in fase di prima immissione di un articolo
        /// </summary>
        /// <returns></returns>
        public List<ImballiXArticolo> GetListaImballiArticoloNonPrezzati(Articolo pArticolo)
        {
            List<ImballiXArticolo> ListaImballi = new();
            // The join keeps only rows for the article passed in and the current company, with
            // BDELE equal to 'S'. It also keeps only packagings whose QARTI_NIMB1 is above zero;
            // IFNULL turns a missing quantity into 0, so those packagings are dropped. Rows are
            // ordered by that quantity ascending, so quantities 24, 6 and 12 come back as 6, 12,
            // 24.
            string SQL = @" SELECT
                IMB.NIMBA_DARTI  
               ,ART.CUNMI_DMAGA  
               ,IMB.QARTI_NIMB1  
               ,IMB.TIMBA_DARTI
               ,IMB.CIMBA_SUNOX
	           ,BUSAT_XDEFA_V
            FROM
                MYARTMAG ART
               ,MYIMBART IMB
            WHERE
                ART.CSOCI = @csoci
            AND ART.OARTI = @oarti
            AND ART.BDELE  = 'S'    
            AND IMB.CSOCI = ART.CSOCI
            AND IMB.OARTI = ART.OARTI
            AND IFNULL(IMB.QARTI_NIMB1,0) > 0
            ORDER BY
                IMB.QARTI_NIMB1";

            using var cmd = SQLiteUtility.SQLiteCommand(SQL, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString));

            // Both parameters must be bound before GetDataReader runs the command. The company
            // code comes from the current user, not from pArticolo, so an article that exists only
            // under another company returns no rows.
            SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
            SupportDAL.AddParameter(cmd, "oarti", pArticolo.CodiceInterno);

           SqliteDataReader rd = SupportDAL.GetDataReader(cmd);

            while (rd.Read())
            {
                // The default-for-sale flag is true only when BUSAT_XDEFA_V is exactly "S". A
                // lowercase "s", any other value, or NULL (which Convert.ToString turns into an
                // empty string) gives false.
                ImballiXArticolo ImballoXArt = new ImballiXArticolo
                {
                    IdImballo = Convert.ToInt32(rd["NIMBA_DARTI"]),
                    UM = Convert.ToString(rd["CUNMI_DMAGA"]),
                    QtaXImballo = Convert.ToDecimal(rd["QARTI_NIMB1"]),
                    Descrizione = Convert.ToString(rd["TIMBA_DARTI"]),
                    CodiceImballo1 = Convert.ToString(rd["CIMBA_SUNOX"]),
                    IsImballoDiDefaultXVendita = Convert.ToString(rd["BUSAT_XDEFA_V"]).Equals("S") ? true : false
                };
                ListaImballi.Add(ImballoXArt);
            }

            // An article with no matching packaging returns an empty list, not null.
            return ListaImballi;
        }

        /// <summary>
        /// Ritorna la lista di distinte base per un padre
        /// </summary>
        /// <param name="CodicePadre"></param>
        /// <param name="NumeroDistinta"></param>
        /// <returns></returns>
        public List<LegamePadre> GetDistinteBaseFromPadre(string CodicePadre, int? NumeroDistinta)
        {
            List<LegamePadre> ListaPadri = new();
            // When @ndiba is bound as NULL, the first branch of the OR is true for every row, so
            // all bill numbers of the parent are returned; otherwise only the one equal to
            // NumeroDistinta is returned. For a parent with bills 1, 2 and 3, passing 2 returns
            // just bill 2, ordered by bill number.
            string SQL = @"SELECT
                                        DIS.NDIBA
                                       ,DIS.CTIPO_DDIBA
                                       ,DIS.CTIPO_DLEGA
                                    FROM
                                        MYDISBAS DIS
                                    WHERE 
                                        DIS.CSOCI = @csoci
                                    AND DIS.OARTI = @oarti
                                    AND (   @ndiba IS NULL 
                                         OR DIS.NDIBA = @ndiba
                                        )
                                    ORDER BY
                                        DIS.NDIBA";

            string ctipoDlega = string.Empty;

            // Preparo la connessione
            using var cmd = SQLiteUtility.SQLiteCommand(SQL, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString));
            SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
            SupportDAL.AddParameter(cmd, "oarti", CodicePadre);
            SupportDAL.AddParameter(cmd, "ndiba", NumeroDistinta);

            // Query
            SqliteDataReader rd = SupportDAL.GetDataReader(cmd);

            // Popolamento della struttura
            while (rd.Read())
            {
                LegamePadre ObjLegamePadre = new LegamePadre();
                ObjLegamePadre.Ndiba = Convert.ToInt32(rd["NDIBA"]);
                // The stored link code is translated by GetTipoLegameFromString, so the enum value
                // depends entirely on that mapping.
                ctipoDlega = Convert.ToString(rd["CTIPO_DLEGA"]);
                ObjLegamePadre.TpLegameDistintaBase =  GetTipoLegameFromString(ctipoDlega);
                // The parent code is copied from the argument rather than read from the row, since
                // every row of this query belongs to that parent.
                ObjLegamePadre.Padre.art.CodiceInterno = CodicePadre;
                ListaPadri.Add(ObjLegamePadre);
            }

            return ListaPadri;
        }


        /// <summary>
        /// Ritorna la lista di legami figli di un articolo Padre
        /// </summary>
        /// <param name="CodicePadre"></param>
        /// <returns></returns>
        public List<LegameFiglio> GetLegamiFromPadre(string CodicePadre, int NumeroDistinta, DateTime DataDoc)
        {
            List<LegameFiglio> ListaFigli = new();
            // A link is returned only when the document date lies inside its validity window, and
            // both SUTIL and FUTIL are inclusive: a link valid from day 10 to day 20 is included
            // for a document on day 10 or on day 20. A missing order number or quantity reads as
            // 0. Rows sort by order number, then by position in the bill.
            string SQL = @"SELECT
                                        LEG.OARTI_SCOMP
                                       ,IFNULL(LEG.NORDI,0)       AS NORDI
                                       ,LEG.NPOSI_DLEGA
                                       ,IFNULL(LEG.QCOMP_NARTI,0) AS QCOMP_NARTI
                                       ,LEG.CTIPO_DLEGA
                                    FROM
                                        MYLEGAMI LEG
                                    WHERE
                                        LEG.CSOCI = @csoci
                                    AND LEG.OARTI = @oarti
                                    AND LEG.NDIBA = @ndiba
                                    AND LEG.SUTIL <= @dregi_ddocu
                                    AND LEG.FUTIL >= @dregi_ddocu
                                    ORDER BY
                                        LEG.NORDI
                                       ,LEG.NPOSI_DLEGA";

            // Preparo la connessione
            using var cmd = SQLiteUtility.SQLiteCommand(SQL, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString));
            SupportDAL.AddParameter(cmd, "csoci",       Ambiente.UtenteCorrente.CodiceSocietario);
            SupportDAL.AddParameter(cmd, "oarti",       CodicePadre);
            SupportDAL.AddParameter(cmd, "ndiba",       NumeroDistinta);
            SupportDAL.AddParameter(cmd, "dregi_ddocu", DataDoc);

            // Query
            SqliteDataReader rd = SupportDAL.GetDataReader(cmd);

            // Popolamento della struttura
            while (rd.Read())
            {
                LegameFiglio ObjLegameFiglio = new LegameFiglio();
                ObjLegameFiglio.CodiceInternoPadre = CodicePadre;
                // The bill number is copied from the argument, since the query filters on it.
                // NPOSI_DLEGA has no IFNULL, so a NULL position would make Convert.ToInt32 throw.
                ObjLegameFiglio.Ndiba = NumeroDistinta;
                ObjLegameFiglio.ProgressivoInDistintaBase = Convert.ToInt32(rd["NPOSI_DLEGA"]);
                ObjLegameFiglio.ProgressivoOrdinamento = Convert.ToInt32(rd["NORDI"]);
                ObjLegameFiglio.QtaDisBas = Convert.ToDecimal(rd["QCOMP_NARTI"]);
                // TipoLegame keeps the raw code string of the link row, unlike the parent lookups,
                // which convert the bill's code to TipoLegameDistintaBase.
                ObjLegameFiglio.TipoLegame=Convert.ToString(rd["CTIPO_DLEGA"]);
                ObjLegameFiglio.Figlio.art.CodiceInterno = Convert.ToString(rd["OARTI_SCOMP"]);
                ListaFigli.Add(ObjLegameFiglio);
            }

            return ListaFigli;
        }

        /// <summary>
        /// Ritorna la lista di legami figli di un articolo Padre sulla base del tipo legame cercato
        /// </summary>
        /// <param name="CodicePadre"></param>
        /// <returns></returns>
        public List<LegameFiglio> GetLegamiFromPadrePerTipoLegame(string CodicePadre, DateTime DataDoc, TipoLegameDistintaBase tipoLegame)
        {
            List<LegameFiglio> ListaFigli = new();
            // No bill number is given here. The join to MYDISBAS keeps links from every bill of
            // the parent whose CTIPO_DLEGA matches the requested type, still limited to links
            // valid on the document date. Ordering is by NORDI only, so links from different bills
            // with the same order number have no fixed relative order.
            string SQL = @"SELECT
                                        LEG.OARTI_SCOMP
                                       ,IFNULL(LEG.NORDI,0)       AS NORDI
                                       ,LEG.NPOSI_DLEGA
                                       ,IFNULL(LEG.QCOMP_NARTI,0) AS QCOMP_NARTI
                                       ,LEG.CTIPO_DLEGA
                                       ,LEG.NDIBA
                                    FROM
                                        MYLEGAMI LEG
                                       ,MYDISBAS DIS
                                    WHERE
                                        LEG.CSOCI = DIS.CSOCI
                                    AND LEG.oarti = DIS.OARTI
                                    AND LEG.NDIBA = DIS.NDIBA
                                    AND DIS.CSOCI = @csoci
                                    AND DIS.OARTI  = @oarti
                                    AND DIS.CTIPO_DLEGA = @ctipo_dlega
                                    AND LEG.SUTIL <= @dregi_ddocu
                                    AND LEG.FUTIL >= @dregi_ddocu
                                    ORDER BY
                                        LEG.NORDI";

            // The enum is turned into the stored code before binding, so Set, and any type not
            // listed in GetStringFromTipoLegame, searches for "S".
            string ctipoDlega = GetStringFromTipoLegame(tipoLegame);

            // Preparo la connessione
            using var cmd = SQLiteUtility.SQLiteCommand(SQL, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString));
            SupportDAL.AddParameter(cmd, "csoci",       Ambiente.UtenteCorrente.CodiceSocietario);
            SupportDAL.AddParameter(cmd, "oarti",       CodicePadre);
            SupportDAL.AddParameter(cmd, "ctipo_dlega", ctipoDlega);
            SupportDAL.AddParameter(cmd, "dregi_ddocu", DataDoc);

            // Query
            SqliteDataReader rd = SupportDAL.GetDataReader(cmd);

            // Popolamento della struttura
            while (rd.Read())
            {
                LegameFiglio ObjLegameFiglio = new LegameFiglio();
                ObjLegameFiglio.CodiceInternoPadre = CodicePadre;
                // The bill number comes from each row here, because one call can return links from
                // several bills of the same parent.
                ObjLegameFiglio.Ndiba = Convert.ToInt32(rd["NDIBA"]);
                ObjLegameFiglio.ProgressivoInDistintaBase = Convert.ToInt32(rd["NPOSI_DLEGA"]);
                ObjLegameFiglio.ProgressivoOrdinamento = Convert.ToInt32(rd["NORDI"]);
                ObjLegameFiglio.QtaDisBas = Convert.ToDecimal(rd["QCOMP_NARTI"]);
                ObjLegameFiglio.TipoLegame = Convert.ToString(rd["CTIPO_DLEGA"]);
                ObjLegameFiglio.Figlio.art.CodiceInterno = Convert.ToString(rd["OARTI_SCOMP"]);
                ListaFigli.Add(ObjLegameFiglio);
            }

            return ListaFigli;
        }

        /// <summary>
        /// Ritorna la lista di distinte base per un figlio
        /// </summary>
        /// <param name="CodiceFiglio"></param>
        /// <param name="DataDoc"></param>
        /// <returns></returns>
        public List<LegamePadre> GetDistinteBaseFromFiglio(string CodiceFiglio, DateTime DataDoc)
        {
            List<LegamePadre> ListaPadri = new();
            // This is a reverse lookup. It starts from links where the argument is the component
            // (OARTI_SCOMP) and the link is valid on the document date, then joins to the bill
            // headers of the parents. GROUP BY collapses repeats: if the component appears on two
            // lines of bill 1 of the same parent, that bill is returned once. Results are ordered
            // by parent code, then by bill number.
            string SQL = @"SELECT
                                        DIS.OARTI
                                       ,DIS.NDIBA
                                       ,DIS.CTIPO_DDIBA
                                       ,DIS.CTIPO_DLEGA
                                    FROM
                                        MYLEGAMI LEG
                                       ,MYDISBAS DIS
                                    WHERE 
                                        LEG.CSOCI = @csoci
                                    AND LEG.OARTI_SCOMP = @oarti
                                    AND DIS.CSOCI = LEG.CSOCI
                                    AND DIS.OARTI = LEG.OARTI
                                    AND DIS.NDIBA = LEG.NDIBA
                                    AND LEG.SUTIL <= @dregi_ddocu
                                    AND LEG.FUTIL >= @dregi_ddocu
                                    GROUP BY
                                        DIS.OARTI
                                       ,DIS.NDIBA
                                       ,DIS.CTIPO_DDIBA
                                       ,DIS.CTIPO_DLEGA                                    
                                    ORDER BY
                                        DIS.OARTI
                                       ,DIS.NDIBA";

            string ctipoDlega = string.Empty;

            // Preparo la connessione
            using var cmd = SQLiteUtility.SQLiteCommand(SQL, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString));
            SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
            SupportDAL.AddParameter(cmd, "oarti", CodiceFiglio);
            SupportDAL.AddParameter(cmd, "dregi_ddocu", DataDoc);

            // Query
            SqliteDataReader rd = SupportDAL.GetDataReader(cmd);

            // Popolamento della struttura
            while (rd.Read())
            {
                LegamePadre ObjLegamePadre = new LegamePadre();
                // The parent code is read from each row, since one component may belong to bills
                // of several parents.
                ObjLegamePadre.Padre.art.CodiceInterno = Convert.ToString(rd["OARTI"]);
                ObjLegamePadre.Ndiba = Convert.ToInt32(rd["NDIBA"]);
                ctipoDlega = Convert.ToString(rd["CTIPO_DLEGA"]);
                ObjLegamePadre.TpLegameDistintaBase = GetTipoLegameFromString(ctipoDlega);

                ListaPadri.Add(ObjLegamePadre);
            }

            return ListaPadri;
        }

        /// <summary>
        /// Converte la stringa tipoLegame in enumerativo TipoLegameDistintaBase
        /// </summary>
        /// <param name="tipoLegame"></param>
        /// <returns></returns>
        public TipoLegameDistintaBase GetTipoLegameFromString(string tipoLegame)
        {
            // Any code other than K, A, C or R, including empty or null, maps to Set.
            TipoLegameDistintaBase ctipoDlega = TipoLegameDistintaBase.Set;
            // Matching is exact and case-sensitive, so "k" or "K " falls to Set like any other
            // unlisted code. The four letters here mirror those written by
            // GetStringFromTipoLegame, so Kit goes to "K" and back to Kit.
            switch (tipoLegame)
            {
                case "K":
                    ctipoDlega = TipoLegameDistintaBase.Kit;
                    break;
                case "A":
                    ctipoDlega = TipoLegameDistintaBase.Attrezzature;
                    break;
                case "C":
                    ctipoDlega = TipoLegameDistintaBase.Consigliati;
                    break;
                case "R":
                    ctipoDlega = TipoLegameDistintaBase.Ricambi;
                    break;
            }

            return ctipoDlega;
        }

        /// <summary>
        /// Converte il TipoLegameDistintaBase inn rappresentaqzione stringa
        /// </summary>
        /// <param name="tipoLegameDistinta"></param>
        /// <returns></returns>
        public string GetStringFromTipoLegame(TipoLegameDistintaBase tipoLegameDistinta)
        {
            // Any type not listed below is written as "S". For Set, this goes back to Set
            // through GetTipoLegameFromString, since "S" falls to its default there.
            string ctipoDlega = "S";
            // GetLegamiFromPadrePerTipoLegame uses this result as the value bound to ctipo_dlega,
            // so each letter must match the codes stored in MYDISBAS.
            switch (tipoLegameDistinta)
            {
                case TipoLegameDistintaBase.Kit:
                    ctipoDlega = "K";
                    break;
                case TipoLegameDistintaBase.Attrezzature:
                    ctipoDlega = "A";
                    break;
                case TipoLegameDistintaBase.Consigliati:
                    ctipoDlega = "C";
                    break;
                case TipoLegameDistintaBase.Ricambi:
                    ctipoDlega = "R";
                    break;
            }

            return ctipoDlega;
        }

        /// <summary>
        /// Ritorna la lista di caratteristiche tecniche per un determinato tipo articolo (anche parziale o vuoto)
        /// La stessa è prelevata sulla base del tipo logico della caratteristica
        /// </summary>
        /// <param name="CodiceTipoArticolo"></param>
        /// <returns></returns>
        public List<CaratteristicaTecnica> GetListaCaratteristicheTecnicheXTipoArticolo(string CodiceTipoArticolo)
        {
            List<CaratteristicaTecnica> ListaCaratteristicheTecniche = new();
            CaratteristicaTecnica ObjCaratteristicaTecnica;

            // The type code is matched by equality, so only rows whose CTIPO_DARTI equals the
            // argument are returned. IFNULL gives a missing display order the value 999999999,
            // which fits in an Int32, so the Convert.ToInt32 below never meets DBNull for that
            // column.
            string SQL = @" SELECT
                                        ACT.NPARA_SCTEC
                                       ,ACT.TPARA_DTPAR
                                       ,ACT.BTIPO_DPARA
                                       ,ACT.BPRES_SVIDE
                                       ,ACT.BUTIL_XRICE
                                       ,ACT.CDOMI
                                       ,IFNULL(ACT.NORDI_SVIDE, 999999999) AS NORDI_SVIDE
                                    FROM
                                        MYCTTPAR ACT
                                    WHERE
                                        ACT.CSOCI = @csoci
                                    AND ACT.CTIPO_DARTI = @ctipo_darti
                                    ORDER BY
                                        ACT.NORDI_SVIDE
                                       ,ACT.NPARA_SCTEC";

            // Preparo la connessione
            using var cmd = SQLiteUtility.SQLiteCommand(SQL, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString));

            SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
            SupportDAL.AddParameter(cmd, "ctipo_darti", CodiceTipoArticolo);
            SqliteDataReader rd = SupportDAL.GetDataReader(cmd);
            while (rd.Read())
            {
                ObjCaratteristicaTecnica = new CaratteristicaTecnica
                {
                    Id=Convert.ToInt32(rd["NPARA_SCTEC"]),
                    Descrizione = Convert.ToString(rd["TPARA_DTPAR"]),
                };

                // Only "D" and "N" select Data and Numero; any other code, including the empty
                // string produced from a NULL column, makes the characteristic a Stringa. The type
                // chosen here later decides which value column
                // GetListaValoriCaratteristicaTecnicaAnagrafica reads and which comparison
                // GetListaCodiciArticoloFiltrataXCaratteristicheTecniche builds.
                switch (Convert.ToString(rd["BTIPO_DPARA"]))
                {
                    case "D":
                        ObjCaratteristicaTecnica.Tipo=TipoCaratteristicaTecnica.Data;
                        break;
                    case "N":
                        ObjCaratteristicaTecnica.Tipo = TipoCaratteristicaTecnica.Numero;
                        break;
                    default:
                        ObjCaratteristicaTecnica.Tipo = TipoCaratteristicaTecnica.Stringa;
                        break;
                }

                // Both flags are true only for an exact "S"; any other value, or NULL, gives
                // false.
                ObjCaratteristicaTecnica.IsPresenteAVideo = Convert.ToString(rd["BPRES_SVIDE"])=="S";
                ObjCaratteristicaTecnica.IsUsatoXRicerca = Convert.ToString(rd["BUTIL_XRICE"]) == "S";
                // CodiceDominio is the key that GetListaValoriCaratteristicaTecnicaAnagrafica uses
                // to read the allowed values of this characteristic.
                ObjCaratteristicaTecnica.CodiceDominio= Convert.ToString(rd["CDOMI"]);
                ObjCaratteristicaTecnica.IdOrdinamento = Convert.ToInt32(rd["NORDI_SVIDE"]);
                ListaCaratteristicheTecniche.Add(ObjCaratteristicaTecnica);
            }

            return ListaCaratteristicheTecniche;
        }

        /// <summary>
        /// Ritorna la lista di valori collegati ad una caratteristiche tecniche per un determinato tipo articolo
        /// </summary>
        /// <param name="ct"></param>
        /// <returns></returns>
        public List<ValoreCaratteristicaTecnica> GetListaValoriCaratteristicaTecnicaAnagrafica(CaratteristicaTecnica ct)
        {
            List<ValoreCaratteristicaTecnica> ListaValoriCaratteristicaTecnica = new ();
            ValoreCaratteristicaTecnica ObjValoreCaratteristicaTecnica;
            // All three value columns are selected, but each row uses only the one that matches
            // the characteristic's type. Rows are ordered by element number.
            string SQL = @" SELECT
                                        DOR.NELEM
                                       ,DOR.DELEM
                                       ,DOR.QELEM
                                       ,DOR.TELEM
                                    FROM
                                        MYCTDORI DOR
                                    WHERE
                                        DOR.CSOCI = @csoci
                                    AND DOR.CDOMI = @cdomi
                                    ORDER BY
                                        DOR.NELEM";

            // Preparo la connessione
            using var cmd = SQLiteUtility.SQLiteCommand(SQL, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString));

            SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
            // Only CodiceDominio and Tipo of ct are used, and ct must not be null.
            SupportDAL.AddParameter(cmd, "cdomi", ct.CodiceDominio);

            SqliteDataReader rd = SupportDAL.GetDataReader(cmd);
            while (rd.Read())
            {

                ObjValoreCaratteristicaTecnica = new ValoreCaratteristicaTecnica
                {
                    IDElemento = Convert.ToInt32(rd["NELEM"])
                };

                // Every value takes the type of the characteristic passed in, not a type stored
                // per row.
                ObjValoreCaratteristicaTecnica.Tipo = ct.Tipo;
                object valore;

                string nomeColonna = string.Empty;
                // For a Numero characteristic each row's QELEM is taken, for Data it is DELEM, and
                // for Stringa or any other type it is TELEM.
                if (ObjValoreCaratteristicaTecnica.Tipo == TipoCaratteristicaTecnica.Data)
                    nomeColonna = "DELEM";
                else if (ObjValoreCaratteristicaTecnica.Tipo == TipoCaratteristicaTecnica.Numero)
                    nomeColonna = "QELEM";
                else
                    nomeColonna = "TELEM";

                // A NULL in the chosen column reaches SetValore as null, so a domain element may
                // carry no value.
                valore = rd[nomeColonna] == DBNull.Value ? null : rd[nomeColonna];
                ObjValoreCaratteristicaTecnica.SetValore(valore == DBNull.Value ? null : valore);
                ListaValoriCaratteristicaTecnica.Add(ObjValoreCaratteristicaTecnica);
            }


            return ListaValoriCaratteristicaTecnica;
        }

        /// <summary>
        /// Ritorna la lista dei codici articolo associati ad uno specifico tipo articolo
        /// </summary>
        /// <param name="CodiceTipoArticolo"></param>
        /// <returns></returns>
        public List<string> GetListaCodiciArticoloXTipoArticolo(string CodiceTipoArticolo)
        {
            List<string> ListaCodiciArticolo = new ();

            // INDEXED BY makes SQLite use the index MYARTMAG_UD02 for this lookup, and SQLite
            // fails the statement if that index is missing or cannot be used. Only articles with
            // BDELE equal to 'S' are listed, and there is no ORDER BY, so their order is not
            // defined.
            string SQL = @" SELECT
                                        ART.OARTI
                                    FROM  
                                        MYARTMAG ART INDEXED BY MYARTMAG_UD02
                                    WHERE
                                        ART.CSOCI = @csoci
                                    AND ART.CTIPO_DARTI = @ctipo_darti
                                    AND ART.BDELE = 'S'";

            // Preparo la connessione
            using var cmd = SQLiteUtility.SQLiteCommand(SQL, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString));

            SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
            SupportDAL.AddParameter(cmd, "ctipo_darti", CodiceTipoArticolo);
            SqliteDataReader rd = SupportDAL.GetDataReader(cmd);

            // The single selected column is read by position 0.
            while (rd.Read())
                ListaCodiciArticolo.Add(Convert.ToString(rd[0]));

            return ListaCodiciArticolo;
        }

        /// <summary>
        /// Ritorna la lista di codici articolo filtrati per Tipo Articolo e Caratteristiche Tecniche impostate
        /// (le caratteristiche tecniche sono in and tra loro)
        /// </summary>
        /// <param name="CodiceTipoArticolo"></param>
        /// <param name="ListaArtDaFiltrare"></param>
        /// <param name="ListaCaratteristicheTecnicheGiaImpostate"></param>
        /// <returns></returns>
        public List<string> GetListaCodiciArticoloFiltrataXCaratteristicheTecniche(string CodiceTipoArticolo, List<string> ListaArtDaFiltrare, List<CaratteristicaTecnica> ListaCaratteristicheTecnicheGiaImpostate)
        {
            // parametriFiltro collects every dynamic parameter while the SQL text is built, so the
            // names written into the text and the values bound later stay in step. Each key gets a
            // counter suffix, which keeps the keys distinct; this matters because Dictionary.Add
            // throws on a duplicate key.
            List<string> ListaCodiciArticolo = new();
            string whereClauseInSQLInterno = string.Empty;
            Dictionary<string, object> parametriFiltro = new();

            // The outer query scans characteristic rows of the article type. The GROUP BY appended
            // at the end reduces them to one row per article code.
            string SQL = @" SELECT
                                        CTA.OARTI
                                    FROM
                                        MYCTARTI CTA
                                    WHERE
                                        CTA.CSOCI = @csoci
                                    AND CTA.CTIPO_DARTI = @ctipo_darti ";

            // Filtrare per articoli
            if (ListaArtDaFiltrare != null && ListaArtDaFiltrare.Count > 0)
            {
                string itemWhereClause = string.Empty;
                // Each code gets its own placeholder. For codes "A1" and "B2", the clause holds
                // @oarti_filtro0 and ,@oarti_filtro1, and the dictionary maps oarti_filtro0 to
                // "A1" and oarti_filtro1 to "B2".
                whereClauseInSQLInterno = "AND CTA.OARTI IN ( ";
                int cont = 0;
                foreach (string codice in ListaArtDaFiltrare)
                {
                    itemWhereClause = "@oarti_filtro" + cont;
                    parametriFiltro.Add("oarti_filtro" + cont, codice);
                    // The comma goes before every placeholder except the first, so the list inside
                    // IN has no leading or trailing comma.
                    if (cont > 0)
                        itemWhereClause = "," + itemWhereClause;
                    cont++;
                    SupportDAL.AccodaSQLStatement(ref whereClauseInSQLInterno, itemWhereClause);
                }
                // The closing parenthesis is added once, after the loop, which closes the IN list
                // opened above.
                whereClauseInSQLInterno = $"{whereClauseInSQLInterno}\r\n) ";
            }
            // When the code list is null or empty, the clause is still an empty string here, so no
            // IN filter is added and every article of the type remains a candidate.
            SupportDAL.AccodaSQLStatement(ref SQL,whereClauseInSQLInterno);

            // Filtrare per caratteristiche
            if (ListaCaratteristicheTecnicheGiaImpostate != null && ListaCaratteristicheTecnicheGiaImpostate.Count > 0)
            { 
                string itemWhereClause=string.Empty;
                int contCaratteristiche = 0;
                foreach (CaratteristicaTecnica carTec in ListaCaratteristicheTecnicheGiaImpostate)
                {
                    // Each characteristic adds its own EXISTS subquery, and these subqueries are
                    // joined by AND, so an article is kept only if it has a matching row for every
                    // characteristic. With size 10 and colour red, an article that has only the
                    // size row is dropped.
                    whereClauseInSQLInterno = @"AND EXISTS (SELECT 
                                                    1
                                                FROM
                                                    MYCTARTI CTT
                                                WHERE 
                                                    CTT.OARTI = CTA.OARTI";

                    itemWhereClause = @"AND CTT.CSOCI = @csoci";
                    SupportDAL.AccodaSQLStatement(ref whereClauseInSQLInterno, itemWhereClause);

                    itemWhereClause = @"AND CTT.CTIPO_DARTI = @ctipo_darti";
                    SupportDAL.AccodaSQLStatement(ref whereClauseInSQLInterno, itemWhereClause);

                    // The characteristic id is written into the text as a literal rather than a
                    // parameter. Because Id is an integer, its ToString holds only digits and an
                    // optional sign.
                    itemWhereClause = "AND CTT.NPARA_SCTEC = " + carTec.Id.ToString();
                    SupportDAL.AccodaSQLStatement(ref whereClauseInSQLInterno, itemWhereClause);

                    // The counter gives each value its own parameter name in list order:
                    // valore_ct0, valore_ct1 and so on.
                    string nomeParametroValore = "valore_ct" + contCaratteristiche;
                    contCaratteristiche++;
                    switch (carTec.Tipo)
                    {
                        // The column compared depends on the type. Numbers are compared against
                        // QPARA_SCTEC and strings against TPARA_SCTEC. Dates go through STRFTIME
                        // and DATETIME, so both sides are in the text form YYYY-MM-DD HH:MM:SS
                        // before they are compared.
                        case TipoCaratteristicaTecnica.Numero:
                            itemWhereClause = @"AND CTT.QPARA_SCTEC = @" + nomeParametroValore + " ";
                            break;
                        case TipoCaratteristicaTecnica.Data:
                            itemWhereClause = @"AND STRFTIME('%Y-%m-%d %H:%M:%S', CTT.DPARA_SCTEC) = DATETIME(@" + nomeParametroValore + ")";
                            break;
                        case TipoCaratteristicaTecnica.Stringa:
                        default:
                            itemWhereClause = @"AND CTT.TPARA_SCTEC = @" + nomeParametroValore;
                            break;
                    }
                    // The value is always bound as the string from Valore.ToString(), whatever the
                    // type, so Valore must be non-null for every characteristic in the list.
                    parametriFiltro.Add(nomeParametroValore, carTec.Valore.ToString());
                    SupportDAL.AccodaSQLStatement(ref whereClauseInSQLInterno, itemWhereClause);
                    // The closing parenthesis ends this EXISTS, and only then is the whole
                    // subquery appended to the main SQL. The clause variable is reassigned at the
                    // start of the next pass.
                    SupportDAL.AccodaSQLStatement(ref whereClauseInSQLInterno, @"        )");
                    SupportDAL.AccodaSQLStatement(ref SQL, whereClauseInSQLInterno);
                }

            }

          // Grouping by article code removes the duplicates that arise when an article has several
          // characteristic rows of the type, so each code appears once.
          whereClauseInSQLInterno =   @"GROUP BY
                                   CTA.OARTI";
            SupportDAL.AccodaSQLStatement(ref SQL, whereClauseInSQLInterno);

            // Preparo la connessione
            using var cmd = SQLiteUtility.SQLiteCommand(SQL, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString));

            // The fixed parameters are bound first, then the collected filter parameters, all
            // before the reader is opened. Every placeholder written into the SQL has a matching
            // entry bound here.
            SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
            SupportDAL.AddParameter(cmd, "ctipo_darti", CodiceTipoArticolo);
            foreach (KeyValuePair<string, object> parametro in parametriFiltro)
                SupportDAL.AddParameter(cmd, parametro.Key, parametro.Value);
            SqliteDataReader rd = SupportDAL.GetDataReader(cmd);

            while (rd.Read())
                ListaCodiciArticolo.Add(Convert.ToString(rd[0]));

            // An empty result gives an empty list, not null.
            return ListaCodiciArticolo;
        }

    }
}
