/*
 * Saves changes to bills of materials, and to the parent-to-component links inside them, to SQLite
 * for ArticoloDAL. Every method follows the same path. It chooses the draft table (prefixed A_) or
 * the production table from a flag, then builds the SQL text piece by piece through
 * SupportDAL.AccodaSQLStatement. It binds named parameters through SupportDAL.AddParameter and
 * runs the command on the connection that SQLiteSingleConnection.GetConnection returns for
 * Ambiente.SQLiteConnectionString. The company column CSOCI is always taken from the current user
 * in Ambiente, never from the caller, so each statement writes, filters or reads only that
 * company's rows. The position query is the only read; the other methods run ExecuteNonQuery and
 * ignore the affected row count.
 */
using System;
using System.Data;
using Login.SQLite.Utility;
using Login.SQL.Utility;
using Login.BraneLio.Entity;
using System.Linq.Expressions;

namespace Login.BraneLio.DAL.SQLite
{
    /// <summary>
    /// Classe di accesso ai dati per la tabella MYARTI
    /// </summary>
    public partial class ArticoloDAL : Interface.IArticoloDAL
    {

        /// <summary>
        /// Metodo di aggiornamento di una distinta base.
        /// </summary>
        /// <param name="pDistintaBase">Distinta base da aggiornare.</param>
        public void UpdateDistintaBase(DistintaBase pDistintaBase)
        {

            // Selezione tabella su cui fare la modifica (tabella delle bozze o tabella di produzione)
            string inTableName = string.Empty;

            // The UPDATE text is only ever appended to, in a fixed order: the table name, then the
            // SET and WHERE fragment, then the optional draft filter. Moving a step would produce
            // SQL with clauses in the wrong place.
            string SQLStatement = " UPDATE";

            // The table follows the bill's own draft flag, IsDaAnagraficaProvvisori. True writes
            // A_MYDISBAS and false writes MYDISBAS. The parent article's flag is checked
            // separately below and only adds a filter; it never changes the table.
            if (pDistintaBase.IsDaAnagraficaProvvisori)
                inTableName = "A_MYDISBAS";
            else
                inTableName = "MYDISBAS";

            SupportDAL.AccodaSQLStatement(ref SQLStatement, inTableName);

            // The variable that held the table name is reused for the SET and WHERE fragment. The
            // row is found by company, parent article and bill number. None of those three
            // columns, nor BPROV_ODEFI_A, appears in SET, so this method can never move a bill to
            // another article or change its draft marker.
            inTableName = "     SET                                                                \r\n" +
                          "                          CTIPO_DDIBA    =   @ctipo_ddiba\r\n" +
                          "                         ,TDIBA          =   @tdiba\r\n" +
                          "                         ,BUSAT_XDEFA    =   @busat_xdefa\r\n" +
                          "                         ,CALLE          =   @calle\r\n" +
                          "                         ,CUSER          =   @cuser\r\n" +
                          "                         ,NDIBA_DRIFE    =   @ndiba_drife\r\n" +
                          "                         ,CDIBA          =   @cdiba\r\n" +
                          "                         ,NREVI_DDIBA_1  =   @nrevi_ddiba_1\r\n" +
                          "                         ,NREVI_DDIBA_2  =   @nrevi_ddiba_2\r\n" +
                          "                         ,CTIPO_DLEGA    =   @ctipo_dlega\r\n" +
                          "                         ,DAGGI          =   @daggi                    \r\n" +
                          "                    WHERE\r\n" +
                          "                        CSOCI = @csoci \r\n" +
                          "                    AND OARTI = @oarti\r\n" +
                          "                    AND NDIBA = @ndiba";

            SupportDAL.AccodaSQLStatement(ref SQLStatement, inTableName);

            //--Se il legame e' associato ad un articolo che deriva direttamente dalla bozza di anagrafica, 
            //--allora anche il legame deve derivare dalla bozza di distinta 
            if (pDistintaBase.IsArticoloDaAnagraficaProvvisori)
            {
                // For example, a draft bill on a draft article targets A_MYDISBAS with this extra
                // condition. A draft bill on a production article targets A_MYDISBAS without it,
                // so the update matches the row whatever BPROV_ODEFI_A holds.
                inTableName = " AND BPROV_ODEFI_A = @bprov_odefi_a";
                SupportDAL.AccodaSQLStatement(ref SQLStatement, inTableName);
            }

            // Only the command is disposed at the end of this block. The connection returned by
            // GetConnection is not wrapped in using and is not disposed here.
            using (var Command = SQLiteUtility.SQLiteCommand(SQLStatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                Command.CommandType = CommandType.Text;
                // Nel caso di chiave esterna, i parametri da inserire nel comando SQL e non appartenenti al dominio della entity
                SupportDAL.AddParameter(Command, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                // Each parameter name must match an @ placeholder in the text above. oarti and
                // ndiba, together with csoci, feed the WHERE clause; every other value feeds SET.
                SupportDAL.AddParameter(Command, "oarti", pDistintaBase.CodiceInternoArticoloPadre);
                SupportDAL.AddParameter(Command, "ctipo_ddiba", pDistintaBase.CodiceTipoDistintaBase);
                SupportDAL.AddParameter(Command, "tdiba", pDistintaBase.DescrizioneDistintaBase);
                SupportDAL.AddParameter(Command, "ndiba", pDistintaBase.Ndiba);
                SupportDAL.AddParameter(Command, "busat_xdefa", pDistintaBase.IsUsataXdefault);
                SupportDAL.AddParameter(Command, "calle", pDistintaBase.IdAllegato);
                SupportDAL.AddParameter(Command, "cuser", pDistintaBase.CodiceUtenteUltimaModifica);
                SupportDAL.AddParameter(Command, "ndiba_drife", pDistintaBase.NDibaDiRiferimento);
                SupportDAL.AddParameter(Command, "cdiba", pDistintaBase.CodiceDistintaBase);
                SupportDAL.AddParameter(Command, "nrevi_ddiba_1", pDistintaBase.NrRevisione1);
                SupportDAL.AddParameter(Command, "nrevi_ddiba_2", pDistintaBase.NrRevisione2);
                SupportDAL.AddParameter(Command, "ctipo_dlega", pDistintaBase.CodiceTipoLegame);
                // DAGGI is stamped with the local DateTime.Now at the moment of the call, not with
                // a value from the entity. Every update therefore refreshes it, even if nothing
                // else changed.
                SupportDAL.AddParameter(Command, "daggi", System.DateTime.Now);


                // This test must stay identical to the one that appended the BPROV_ODEFI_A text.
                // That way the placeholder and its value are always added together, and no
                // parameter is bound for a placeholder that is absent.
                if (pDistintaBase.IsArticoloDaAnagraficaProvvisori)
                {
                    // This branch runs only when the flag is set, so the bound value is always
                    // true. Rows are matched only if their BPROV_ODEFI_A equals true as
                    // AddParameter stores it.
                    SupportDAL.AddParameter(Command, "bprov_odefi_a", pDistintaBase.IsArticoloDaAnagraficaProvvisori);
                }

                // The row count is not checked. If no row matches the key, nothing is updated and
                // no error is raised, so the caller gets no sign that the bill was not found.
                Command.ExecuteNonQuery();
            }

        }

        /// <summary>
        /// Metodo di eliminazione di una distinta base.
        /// </summary>
        /// <param name="CodiceInternoArticoloPadre">Codice interno dell'articolo padre a cui e' agganciata la distinta base.</param>
        /// <param name="IsArticoloDaAnagraficaProvvisori">Indica se l'articolo padre e' una bozza articolo.</param>
        /// <param name="NrDistintaBase">ID distinta base</param>
        /// <param name="IsDistintaDaAnagraficaProvvisori">Identifica se la distinta è una bozza oppure un dato in produzione</param>
        public void DeleteDistintaBase(string CodiceInternoArticoloPadre, bool IsArticoloDaAnagraficaProvvisori, int NrDistintaBase, bool IsDistintaDaAnagraficaProvvisori)
        {

            // Selezione tabella su cui fare la modifica (tabella delle bozze o tabella di produzione)
            string inTableName = string.Empty;

            // DeleteDistintaBase removes only header rows from MYDISBAS or A_MYDISBAS. Links in
            // MYLEGAMI or A_MYLEGAMI are not touched here; DeleteLegamiDistintaBase below is the
            // method that removes those.
            string SQLStatement = "DELETE FROM ";

            // The table is chosen from IsDistintaDaAnagraficaProvvisori, the bill's own draft
            // flag. True targets A_MYDISBAS and false targets MYDISBAS.
            if (IsDistintaDaAnagraficaProvvisori)
                inTableName = "A_MYDISBAS ";
            else
                inTableName = "MYDISBAS";

            SupportDAL.AccodaSQLStatement(ref SQLStatement, inTableName);

            // The row is selected by parent article, bill number and company. When the article is
            // not a draft, no further condition is added, so every row with those three values is
            // deleted regardless of its BPROV_ODEFI_A.
            inTableName = " WHERE OARTI = @oarti\r\n" + 
                                "                                AND NDIBA = @ndiba\r\n" + 
                                "                                AND CSOCI = @csoci";

            SupportDAL.AccodaSQLStatement(ref SQLStatement, inTableName);

            //--Se il legame e' associato ad un articolo che deriva direttamente dalla bozza di anagrafica, 
            //--allora anche il legame deve derivare dalla bozza di distinta 
            if (IsArticoloDaAnagraficaProvvisori)
            {
                // For example, DeleteDistintaBase("X", true, 2, true) deletes from A_MYDISBAS only
                // the rows for article X, bill 2 and the user's company whose BPROV_ODEFI_A
                // matches true. The same call with false as the second argument drops that last
                // condition.
                inTableName = " AND BPROV_ODEFI_A = @bprov_odefi_a";
                SupportDAL.AccodaSQLStatement(ref SQLStatement, inTableName);
            }


            using (var Command = SQLiteUtility.SQLiteCommand(SQLStatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                Command.CommandType = CommandType.Text;
                // Nel caso di chiave esterna, i parametri da inserire nel comando SQL e non appartenenti al dominio della entity
                SupportDAL.AddParameter(Command, "oarti", CodiceInternoArticoloPadre);
                // NrDistintaBase is bound to @ndiba as an int, the same key the update method
                // reads from pDistintaBase.Ndiba.
                SupportDAL.AddParameter(Command, "ndiba", NrDistintaBase);
                SupportDAL.AddParameter(Command, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);

                // This uses the same condition that appended the BPROV_ODEFI_A text, so the
                // placeholder and its value come and go together.
                if (IsArticoloDaAnagraficaProvvisori)
                {
                    SupportDAL.AddParameter(Command, "bprov_odefi_a", IsArticoloDaAnagraficaProvvisori);
                }

                // A delete that matches no row affects zero rows and raises no error. The method
                // behaves the same whether or not the bill existed.
                Command.ExecuteNonQuery();
            }

        }


        /// <summary>
        /// Metodo di inserimento di un legame in una distinta base.
        /// </summary>
        /// <param name="pLegame">Legame in distinta base da inserire.</param>
        public void InsertLegameDistintaBase(LegameFiglioPadreInDistintaBase pLegame)
        {

            // Selezione tabella su cui fare la modifica (tabella delle bozze o tabella di produzione)
            string inTableName = string.Empty;
            // InsertLegameDistintaBase writes one new link row. The table again follows the bill's
            // draft flag: A_MYLEGAMI for a draft bill and MYLEGAMI for a production one.
            string SQLStatement = " INSERT INTO";

            if (pLegame.IsDistintaDaAnagraficaProvvisori)
                inTableName = " A_MYLEGAMI";
            else
                inTableName = "MYLEGAMI";

            SupportDAL.AccodaSQLStatement(ref SQLStatement, inTableName);

            // The column list and the VALUES list pair up by position: the Nth column receives the
            // Nth placeholder. Adding or removing a column means changing both lists at the same
            // position and the matching AddParameter call below.
            inTableName = "       ( CSOCI\r\n" +
"                        ,OARTI\r\n" +
"                        ,BPROV_ODEFI_A\r\n" +
"                        ,OARTI_SCOMP\r\n" +
"                        ,NDIBA\r\n" +
"                        ,NPOSI_DLEGA\r\n" +
"                        ,TLEGA\r\n" +
"                        ,QCOMP_NARTI\r\n" +
"                        ,PPERD\r\n" +
"                        ,NORDI\r\n" +
"                        ,CTIPO_DLEGA\r\n" +
"                        ,CALLE\r\n" +
"                        ,NVARI_DLEGA\r\n" +
"                        ,CORDI\r\n" +
"                        ,NDIBA_DREVI\r\n" +
"                        ,CTIPO_DSFAS\r\n" +
"                        ,NVERS_DPROD\r\n" +
"                        ,NVERS_SREVI\r\n" +
"                        ,SUTIL\r\n" +
"                        ,FUTIL\r\n" +
"                        ,TNOTA_DLEGA_1\r\n" +
"                        ,TNOTA_DLEGA_2\r\n" +
"                        ,TNOTA_DLEGA_3\r\n" +
"                        ,TNOTA_DLEGA_4\r\n" +
"                        ,TNOTA_DLEGA_5\r\n" +
"                        ,NNOTA_DLEGA_1\r\n" +
"                        ,NNOTA_DLEGA_2\r\n" +
"                        ,NNOTA_DLEGA_3\r\n" +
"                        ,NNOTA_DLEGA_4\r\n" +
"                        ,NNOTA_DLEGA_5\r\n" +
"                        ,DNOTA_DLEGA_1\r\n" +
"                        ,DNOTA_DLEGA_2\r\n" +
"                        ,DNOTA_DLEGA_3\r\n" +
"                        ,DNOTA_DLEGA_4\r\n" +
"                        ,DNOTA_DLEGA_5\r\n" +
"                        ,CZONA_DCOMM\r\n" +
"                        ,CUNMI_SALTE\r\n" +
"                        ,QCOMP_NARTI_A\r\n" +
"                        ,AVALO_SVEND\r\n" +
"                        ,TLEGA_SLUNG\r\n" +
"                        ,DAGGI\r\n" +
"                       )\r\n" +
"               VALUES\r\n" +
"                       ( @csoci\r\n" +
"                        ,@oarti\r\n" +
"                        ,@bprov_odefi_a\r\n" +
"                        ,@oarti_scomp\r\n" +
"                        ,@ndiba\r\n" +
"                        ,@nposi_dlega\r\n" +
"                        ,@tlega\r\n" +
"                        ,@qcomp_narti\r\n" +
"                        ,@pperd\r\n" +
"                        ,@nordi\r\n" +
"                        ,@ctipo_dlega\r\n" +
"                        ,@calle\r\n" +
"                        ,@nvari_dlega\r\n" +
"                        ,@cordi\r\n" +
"                        ,@ndiba_drevi\r\n" +
"                        ,@ctipo_dsfas\r\n" +
"                        ,@nvers_dprod\r\n" +
"                        ,@nvers_srevi\r\n" +
"                        ,@sutil\r\n" +
"                        ,@futil\r\n" +
"                        ,@tnota_dlega_1\r\n" +
"                        ,@tnota_dlega_2\r\n" +
"                        ,@tnota_dlega_3\r\n" +
"                        ,@tnota_dlega_4\r\n" +
"                        ,@tnota_dlega_5\r\n" +
"                        ,@nnota_dlega_1\r\n" +
"                        ,@nnota_dlega_2\r\n" +
"                        ,@nnota_dlega_3\r\n" +
"                        ,@nnota_dlega_4\r\n" +
"                        ,@nnota_dlega_5\r\n" +
"                        ,@dnota_dlega_1\r\n" +
"                        ,@dnota_dlega_2\r\n" +
"                        ,@dnota_dlega_3\r\n" +
"                        ,@dnota_dlega_4\r\n" +
"                        ,@dnota_dlega_5\r\n" +
"                        ,@czona_dcomm\r\n" +
"                        ,@cunmi_salte\r\n" +
"                        ,@qcomp_narti_a\r\n" +
"                        ,@avalo_svend\r\n" +
"                        ,@tlega_slung\r\n" +
"                        ,@daggi\r\n" +
"                        )";

            SupportDAL.AccodaSQLStatement(ref SQLStatement, inTableName);

            using (var Command = SQLiteUtility.SQLiteCommand(SQLStatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                Command.CommandType = CommandType.Text;

                // Nel caso di chiave esterna, i parametri da inserire nel comando SQL e non appartenenti al dominio della entity
                SupportDAL.AddParameter(Command, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(Command, "oarti", pLegame.CodiceInternoArticoloPadre);
                // Unlike the update and delete methods, which add a BPROV_ODEFI_A filter only for
                // draft articles, the insert always writes this column from
                // IsArticoloDaAnagraficaProvvisori, true or false. The stored value is what those
                // optional filters later compare against.
                SupportDAL.AddParameter(Command, "bprov_odefi_a", pLegame.IsArticoloDaAnagraficaProvvisori);
                SupportDAL.AddParameter(Command, "oarti_scomp", pLegame.CodiceInternoArticoloFiglio);
                SupportDAL.AddParameter(Command, "ndiba", pLegame.Ndiba);
                // The position NPOSI_DLEGA is taken as given from the entity; this method does not
                // compute it. GetMaxIdPosizioneLegame below returns the highest position already
                // stored for a bill.
                SupportDAL.AddParameter(Command, "nposi_dlega", pLegame.IdPosizioneLegame);
                SupportDAL.AddParameter(Command, "tlega", pLegame.DescrizioneLegame);
                SupportDAL.AddParameter(Command, "qcomp_narti", pLegame.QtaDisBas);
                SupportDAL.AddParameter(Command, "pperd", pLegame.PercentualePerdita);
                SupportDAL.AddParameter(Command, "nordi", pLegame.IdOrdinamento);
                SupportDAL.AddParameter(Command, "ctipo_dlega", pLegame.CodiceTipoLegame);
                SupportDAL.AddParameter(Command, "calle", pLegame.IdAllegato);
                SupportDAL.AddParameter(Command, "nvari_dlega", pLegame.IDVariazioneLegame);
                SupportDAL.AddParameter(Command, "cordi", pLegame.CodiceOrdinamento);
                SupportDAL.AddParameter(Command, "ndiba_drevi", pLegame.NdibaDiReivisione);
                SupportDAL.AddParameter(Command, "ctipo_dsfas", pLegame.CodiceTipoFase);
                SupportDAL.AddParameter(Command, "nvers_dprod", pLegame.IdVersioneProduzione);
                SupportDAL.AddParameter(Command, "nvers_srevi", pLegame.IdVersioneRevisione);
                SupportDAL.AddParameter(Command, "sutil", pLegame.DataInizioUtilizzo);
                SupportDAL.AddParameter(Command, "futil", pLegame.DataFineUtilizzo);
                SupportDAL.AddParameter(Command, "tnota_dlega_1", pLegame.TNotaLegame1);
                SupportDAL.AddParameter(Command, "tnota_dlega_2", pLegame.TNotaLegame2);
                SupportDAL.AddParameter(Command, "tnota_dlega_3", pLegame.TNotaLegame3);
                SupportDAL.AddParameter(Command, "tnota_dlega_4", pLegame.TNotaLegame4);
                SupportDAL.AddParameter(Command, "tnota_dlega_5", pLegame.TNotaLegame5);
                SupportDAL.AddParameter(Command, "nnota_dlega_1", pLegame.NNotaLegame1);
                SupportDAL.AddParameter(Command, "nnota_dlega_2", pLegame.NNotaLegame2);
                SupportDAL.AddParameter(Command, "nnota_dlega_3", pLegame.NNotaLegame3);
                SupportDAL.AddParameter(Command, "nnota_dlega_4", pLegame.NNotaLegame4);
                SupportDAL.AddParameter(Command, "nnota_dlega_5", pLegame.NNotaLegame5);
                SupportDAL.AddParameter(Command, "dnota_dlega_1", pLegame.DNotaLegame1);
                SupportDAL.AddParameter(Command, "dnota_dlega_2", pLegame.DNotaLegame2);
                SupportDAL.AddParameter(Command, "dnota_dlega_3", pLegame.DNotaLegame3);
                SupportDAL.AddParameter(Command, "dnota_dlega_4", pLegame.DNotaLegame4);
                SupportDAL.AddParameter(Command, "dnota_dlega_5", pLegame.DNotaLegame5);
                SupportDAL.AddParameter(Command, "czona_dcomm", pLegame.CodiceZonaCommerciale);
                SupportDAL.AddParameter(Command, "cunmi_salte", pLegame.UMAlternativa);
                SupportDAL.AddParameter(Command, "qcomp_narti_a", pLegame.QtaDisBasAlternativa);
                SupportDAL.AddParameter(Command, "avalo_svend", pLegame.ValoreVenduto);
                SupportDAL.AddParameter(Command, "tlega_slung", pLegame.DescrizioneLungaLegame);
                // DAGGI gets the local time of the insert, not a value carried by the entity.
                SupportDAL.AddParameter(Command, "daggi", System.DateTime.Now);

                // The method has no try or catch, so any error SQLite raises while inserting, such
                // as a constraint violation, reaches the caller unchanged.
                Command.ExecuteNonQuery();
            }

        }

        /// <summary>
        /// Metodo di modifica di un legame in una distinta base.
        /// </summary>
        /// <param name="pLegame">Legame in distinta base da modificare.</param>
        public void UpdateLegameDistintaBase(LegameFiglioPadreInDistintaBase pLegame)
        {

            // Selezione tabella su cui fare la modifica (tabella delle bozze o tabella di produzione)
            string inTableName = string.Empty;

            // UpdateLegameDistintaBase rewrites one existing link. As with the insert,
            // IsDistintaDaAnagraficaProvvisori chooses between A_MYLEGAMI and MYLEGAMI.
            string SQLStatement = " UPDATE";

            if (pLegame.IsDistintaDaAnagraficaProvvisori)
                inTableName = " A_MYLEGAMI";
            else
                inTableName = "MYLEGAMI";

            SupportDAL.AccodaSQLStatement(ref SQLStatement, inTableName);

            // The WHERE clause finds one link by company, parent article, bill number and
            // position. These key columns and BPROV_ODEFI_A are outside SET and keep their values.
            // OARTI_SCOMP, the child article, is inside SET, so an update can point an existing
            // position at a different component.
            inTableName = "     SET                                                                \r\n" +
                                "                          OARTI_SCOMP      = @oarti_scomp\r\n" +
                                "                         ,TLEGA            = @tlega\r\n" +
                                "                         ,QCOMP_NARTI      = @qcomp_narti\r\n" +
                                "                         ,PPERD            = @pperd\r\n" +
                                "                         ,NORDI            = @nordi\r\n" +
                                "                         ,CTIPO_DLEGA      = @ctipo_dlega\r\n" +
                                "                         ,CALLE            = @calle\r\n" +
                                "                         ,NVARI_DLEGA      = @nvari_dlega\r\n" +
                                "                         ,CORDI            = @cordi\r\n" +
                                "                         ,NDIBA_DREVI      = @ndiba_drevi\r\n" +
                                "                         ,CTIPO_DSFAS      = @ctipo_dsfas\r\n" +
                                "                         ,NVERS_DPROD      = @nvers_dprod\r\n" +
                                "                         ,NVERS_SREVI      = @nvers_srevi\r\n" +
                                "                         ,SUTIL            = @sutil\r\n" +
                                "                         ,FUTIL            = @futil\r\n" +
                                "                         ,TNOTA_DLEGA_1    = @tnota_dlega_1\r\n" +
                                "                         ,TNOTA_DLEGA_2    = @tnota_dlega_2\r\n" +
                                "                         ,TNOTA_DLEGA_3    = @tnota_dlega_3\r\n" +
                                "                         ,TNOTA_DLEGA_4    = @tnota_dlega_4\r\n" +
                                "                         ,TNOTA_DLEGA_5    = @tnota_dlega_5\r\n" +
                                "                         ,NNOTA_DLEGA_1    = @nnota_dlega_1\r\n" +
                                "                         ,NNOTA_DLEGA_2    = @nnota_dlega_2\r\n" +
                                "                         ,NNOTA_DLEGA_3    = @nnota_dlega_3    \r\n" +
                                "                         ,NNOTA_DLEGA_4    = @nnota_dlega_4\r\n" +
                                "                         ,NNOTA_DLEGA_5    = @nnota_dlega_5\r\n" +
                                "                         ,DNOTA_DLEGA_1    = @dnota_dlega_1\r\n" +
                                "                         ,DNOTA_DLEGA_2    = @dnota_dlega_2\r\n" +
                                "                         ,DNOTA_DLEGA_3    = @dnota_dlega_3\r\n" +
                                "                         ,DNOTA_DLEGA_4    = @dnota_dlega_4        \r\n" +
                                "                         ,DNOTA_DLEGA_5    = @dnota_dlega_5\r\n" +
                                "                         ,CZONA_DCOMM      = @czona_dcomm    \r\n" +
                                "                         ,CUNMI_SALTE      = @cunmi_salte    \r\n" +
                                "                         ,QCOMP_NARTI_A    = @qcomp_narti_a\r\n" +
                                "                         ,AVALO_SVEND      = @avalo_svend\r\n" +
                                "                         ,TLEGA_SLUNG      = @tlega_slung\r\n" +
                                "                         ,DAGGI            = @daggi                    \r\n" +
                                "                    WHERE\r\n" +
                                "                        CSOCI = @csoci \r\n" +
                                "                    AND OARTI = @oarti\r\n" +
                                "                    AND NDIBA = @ndiba\r\n" +
                                "                    AND NPOSI_DLEGA = @nposi_dlega";

            SupportDAL.AccodaSQLStatement(ref SQLStatement, inTableName);


            //--Se il legame e' associato ad un articolo che deriva direttamente dalla bozza di anagrafica, 
            //--allora anche il legame deve derivare dalla bozza di distinta 
            if (pLegame.IsArticoloDaAnagraficaProvvisori)
            {
                // For example, a link of a draft article gets the extra condition BPROV_ODEFI_A =
                // @bprov_odefi_a. For a production article the condition is omitted, and the four
                // key columns alone decide which row changes.
                inTableName = " AND BPROV_ODEFI_A = @bprov_odefi_a";
                SupportDAL.AccodaSQLStatement(ref SQLStatement, inTableName);
            }


            using (var Command = SQLiteUtility.SQLiteCommand(SQLStatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                Command.CommandType = CommandType.Text;
                // Nel caso di chiave esterna, i parametri da inserire nel comando SQL e non appartenenti al dominio della entity
                SupportDAL.AddParameter(Command, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                // oarti, ndiba and nposi_dlega, together with csoci, are bound for the WHERE
                // clause. oarti_scomp and all the values after nposi_dlega replace the stored
                // columns.
                SupportDAL.AddParameter(Command, "oarti", pLegame.CodiceInternoArticoloPadre);
                SupportDAL.AddParameter(Command, "oarti_scomp", pLegame.CodiceInternoArticoloFiglio);
                SupportDAL.AddParameter(Command, "ndiba", pLegame.Ndiba);
                SupportDAL.AddParameter(Command, "nposi_dlega", pLegame.IdPosizioneLegame);
                SupportDAL.AddParameter(Command, "tlega", pLegame.DescrizioneLegame);
                SupportDAL.AddParameter(Command, "qcomp_narti", pLegame.QtaDisBas);
                SupportDAL.AddParameter(Command, "pperd", pLegame.PercentualePerdita);
                SupportDAL.AddParameter(Command, "nordi", pLegame.IdOrdinamento);
                SupportDAL.AddParameter(Command, "ctipo_dlega", pLegame.CodiceTipoLegame);
                SupportDAL.AddParameter(Command, "calle", pLegame.IdAllegato);
                SupportDAL.AddParameter(Command, "nvari_dlega", pLegame.IDVariazioneLegame);
                SupportDAL.AddParameter(Command, "cordi", pLegame.CodiceOrdinamento);
                SupportDAL.AddParameter(Command, "ndiba_drevi", pLegame.NdibaDiReivisione);
                SupportDAL.AddParameter(Command, "ctipo_dsfas", pLegame.CodiceTipoFase);
                SupportDAL.AddParameter(Command, "nvers_dprod", pLegame.IdVersioneProduzione);
                SupportDAL.AddParameter(Command, "nvers_srevi", pLegame.IdVersioneRevisione);
                SupportDAL.AddParameter(Command, "sutil", pLegame.DataInizioUtilizzo);
                SupportDAL.AddParameter(Command, "futil", pLegame.DataFineUtilizzo);
                SupportDAL.AddParameter(Command, "tnota_dlega_1", pLegame.TNotaLegame1);
                SupportDAL.AddParameter(Command, "tnota_dlega_2", pLegame.TNotaLegame2);
                SupportDAL.AddParameter(Command, "tnota_dlega_3", pLegame.TNotaLegame3);
                SupportDAL.AddParameter(Command, "tnota_dlega_4", pLegame.TNotaLegame4);
                SupportDAL.AddParameter(Command, "tnota_dlega_5", pLegame.TNotaLegame5);
                SupportDAL.AddParameter(Command, "nnota_dlega_1", pLegame.NNotaLegame1);
                SupportDAL.AddParameter(Command, "nnota_dlega_2", pLegame.NNotaLegame2);
                SupportDAL.AddParameter(Command, "nnota_dlega_3", pLegame.NNotaLegame3);
                SupportDAL.AddParameter(Command, "nnota_dlega_4", pLegame.NNotaLegame4);
                SupportDAL.AddParameter(Command, "nnota_dlega_5", pLegame.NNotaLegame5);
                SupportDAL.AddParameter(Command, "dnota_dlega_1", pLegame.DNotaLegame1);
                SupportDAL.AddParameter(Command, "dnota_dlega_2", pLegame.DNotaLegame2);
                SupportDAL.AddParameter(Command, "dnota_dlega_3", pLegame.DNotaLegame3);
                SupportDAL.AddParameter(Command, "dnota_dlega_4", pLegame.DNotaLegame4);
                SupportDAL.AddParameter(Command, "dnota_dlega_5", pLegame.DNotaLegame5);
                SupportDAL.AddParameter(Command, "czona_dcomm", pLegame.CodiceZonaCommerciale);
                SupportDAL.AddParameter(Command, "cunmi_salte", pLegame.UMAlternativa);
                SupportDAL.AddParameter(Command, "qcomp_narti_a", pLegame.QtaDisBasAlternativa);
                SupportDAL.AddParameter(Command, "avalo_svend", pLegame.ValoreVenduto);
                SupportDAL.AddParameter(Command, "tlega_slung", pLegame.DescrizioneLungaLegame);
                // DAGGI is overwritten with the local time on every call, so it records when the
                // link was last saved through this method.
                SupportDAL.AddParameter(Command, "daggi", System.DateTime.Now);

                // This must mirror the test that appended the BPROV_ODEFI_A text, so that the
                // placeholder and its bound value always appear together.
                if (pLegame.IsArticoloDaAnagraficaProvvisori)
                {
                    SupportDAL.AddParameter(Command, "bprov_odefi_a", pLegame.IsArticoloDaAnagraficaProvvisori);
                }


                // If no link has this key, the update affects nothing and raises no error, and the
                // row count is ignored.
                Command.ExecuteNonQuery();
            }

        }

        /// <summary>
        /// Metodo di eliminazione dei legami di una distinta base.
        /// </summary>
        /// <param name="CodiceInternoArticoloPadre">Codice interno dell'articolo padre a cui e' agganciata la distinta base.</param>
        /// <param name="IsArticoloDaAnagraficaProvvisori">Indica se l'articolo padre e' una bozza articolo.</param>
        /// <param name="NrDistintaBase">ID distinta base</param>
        /// <param name="IsDistintaDaAnagraficaProvvisori">Identifica se la distinta è una bozza oppure un dato in produzione</param>
        /// <param name="IdPosizioneLegame">Posizione del legame da eliminare; se assente vengono eliminati tutti i legami della distinta.</param>
        public void DeleteLegamiDistintaBase(string CodiceInternoArticoloPadre,
                                             bool IsArticoloDaAnagraficaProvvisori, int NrDistintaBase,
                                             bool IsDistintaDaAnagraficaProvvisori, int? IdPosizioneLegame)
        {

            // Selezione tabella su cui fare la modifica (tabella delle bozze o tabella di produzione)
            string inTableName = string.Empty;

            // DeleteLegamiDistintaBase removes either one link or all links of a bill, from the
            // draft or the production table.
            string SQLStatement = "DELETE FROM ";

            // The table comes from the bill's draft flag: true targets A_MYLEGAMI and false
            // targets MYLEGAMI.
            if (IsDistintaDaAnagraficaProvvisori)
                inTableName = " A_MYLEGAMI";
            else
                inTableName = "MYLEGAMI";

            SupportDAL.AccodaSQLStatement(ref SQLStatement, inTableName);

            // This base filter alone selects every link of one bill of one parent article within
            // the user's company.
            inTableName = " WHERE OARTI = @oarti\r\n" + 
                                "                                AND NDIBA = @ndiba\r\n" + 
                                "                                AND CSOCI = @csoci";

            SupportDAL.AccodaSQLStatement(ref SQLStatement, inTableName);


            // With IdPosizioneLegame = 3, the position condition is added and only the link at
            // position 3 goes. With null, no position condition is added and every link matching
            // the base filter is deleted.
            if (IdPosizioneLegame.HasValue)
            {
                // Every appended condition is joined with AND, so the order between this one and
                // the BPROV_ODEFI_A one does not change which rows match.
                inTableName = "AND NPOSI_DLEGA = @nposi_dlega";
                SupportDAL.AccodaSQLStatement(ref SQLStatement, inTableName);
            }


            //--Se il legame e' associato ad un articolo che deriva direttamente dalla bozza di anagrafica, 
            //--allora anche il legame deve derivare dalla bozza di distinta 
            if (IsArticoloDaAnagraficaProvvisori)
            {
                // When the article is a draft, only links whose BPROV_ODEFI_A matches true are
                // removed. Otherwise links are removed whatever that column holds.
                inTableName = " AND BPROV_ODEFI_A = @bprov_odefi_a";
                SupportDAL.AccodaSQLStatement(ref SQLStatement, inTableName);
            }

            using (var Command = SQLiteUtility.SQLiteCommand(SQLStatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                Command.CommandType = CommandType.Text;
                // Nel caso di chiave esterna, i parametri da inserire nel comando SQL e non appartenenti al dominio della entity
                SupportDAL.AddParameter(Command, "oarti", CodiceInternoArticoloPadre);
                SupportDAL.AddParameter(Command, "ndiba", NrDistintaBase);
                SupportDAL.AddParameter(Command, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);

                // This is the same HasValue test used for the text. Value is read only inside it,
                // so a null never reaches .Value, which would throw InvalidOperationException.
                if (IdPosizioneLegame.HasValue)
                {
                    SupportDAL.AddParameter(Command, "nposi_dlega", IdPosizioneLegame.Value);
                }

                // This mirrors the condition that appended the BPROV_ODEFI_A text, so the
                // placeholder and its value are bound together.
                if (IsArticoloDaAnagraficaProvvisori)
                {
                    SupportDAL.AddParameter(Command, "bprov_odefi_a", IsArticoloDaAnagraficaProvvisori);
                }


                // Deleting zero links is not an error, so removing the links of a bill that has
                // none simply does nothing.
                Command.ExecuteNonQuery();
            }

        }


        /// <summary>
        /// Metodo di estrazione dell'ultimo IdPosizioneLegame associato ad una distinta base.
        /// </summary>
        /// <param name="CodiceInternoArticoloPadre">Codice interno dell'articolo padre.</param>
        /// <param name="IsArticoloDaAnagraficaProvvisori">Indica se l'articolo padre è da anagrafica bozze.</param>
        /// <param name="NrDistintaBase">Nr progressivo della distinta base associata ad un articolo.</param>
        /// <param name="IsDistintaDaAnagraficaProvvisori">Distinta base di produzione o bozza</param>
        /// <returns>Ultima posizione di legame inserita su una distinta base.</returns>
        public int GetMaxIdPosizioneLegame(string CodiceInternoArticoloPadre,
                                           bool IsArticoloDaAnagraficaProvvisori, int NrDistintaBase,
                                           bool IsDistintaDaAnagraficaProvvisori)
        {
            // result starts at 0 and is returned unchanged if the reader reports no rows.
            int result = 0;
            string inqueryString = string.Empty;

            // The flag pairs map as follows. A production article with a production bill reads
            // MYLEGAMI. A draft bill reads A_MYLEGAMI, whatever the article flag. A draft article
            // with a production bill matches neither branch and reaches the throw.
            if (!IsArticoloDaAnagraficaProvvisori && !IsDistintaDaAnagraficaProvvisori)
            {
                inqueryString = "      MYLEGAMI T";
            }
            else if (IsDistintaDaAnagraficaProvvisori)
            {
                inqueryString = "     A_MYLEGAMI T";
            }
            else
            {
                // This plain Exception is raised before any SQL is built or run, so that flag
                // combination never queries the database.
                throw (new Exception("Combinazione di Flag non contemplata."));
            }


            // MAX over NPOSI_DLEGA gives the highest position of the chosen bill. The alias T
            // given with the table name above is what the WHERE fragment refers to.
            string SQLStatement = "SELECT\r\n" +
                                  "                                       MAX(T.NPOSI_DLEGA) AS NPOSI_DLEGA\r\n" +
                                  "                                   FROM ";

            SupportDAL.AccodaSQLStatement(ref SQLStatement, inqueryString);

            inqueryString = "      WHERE\r\n" +
                            "                                       T.CSOCI = @csoci\r\n" +
                            "                                   AND T.OARTI = @oarti\r\n" +
                            "                                   AND T.NDIBA = @ndiba";

            // Here the WHERE fragment is joined with plain concatenation rather than
            // AccodaSQLStatement. Its own leading spaces keep WHERE apart from the alias T.
            SQLStatement = SQLStatement + inqueryString;

            // Only for draft bills is the article flag written into the SQL as a literal rather
            // than bound as a parameter. A draft bill on a draft article gives AND T.BPROV_ODEFI_A
            // = 'S', and on a production article gives 'N'. Production bills get no such
            // condition.
            if (IsDistintaDaAnagraficaProvvisori)
            {
                inqueryString = "  AND T.BPROV_ODEFI_A = '" + (IsArticoloDaAnagraficaProvvisori ? "S" : "N") + "'";
                SupportDAL.AccodaSQLStatement(ref SQLStatement, inqueryString);
            }


            using (var Command = SQLiteUtility.SQLiteCommand(SQLStatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                // Only csoci, oarti and ndiba are bound here, because the BPROV_ODEFI_A value,
                // when present, is already part of the SQL text.
                SupportDAL.AddParameter(Command, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(Command, "oarti", CodiceInternoArticoloPadre);
                SupportDAL.AddParameter(Command, "ndiba", NrDistintaBase);


                // The using has no braces, so the if statement is its body and the reader is
                // disposed right after it. An aggregate without GROUP BY returns one row even when
                // no link matches, holding NULL, so that NULL is what reaches the conversion
                // below.
                using (var Reader = SupportDAL.GetDataReader(Command))
                if (Reader.HasRows == true)
                {
                    // Read moves onto the single result row. Its return value is not checked; the
                    // code relies on HasRows instead.
                    Reader.Read();
                    // The column value, which may be NULL when the bill has no links, is turned
                    // into an int by SQLUtility.GetIntWithNulleq0 with false as its second
                    // argument.
                    result = SQLUtility.GetIntWithNulleq0(Reader["NPOSI_DLEGA"], false);
                }
            }
            // The result is the highest stored position as converted above, or 0 when the reader
            // returned no rows.
            return result;

        }


    }
}
