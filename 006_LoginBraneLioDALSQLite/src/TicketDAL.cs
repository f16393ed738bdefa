using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Mono.Data.Sqlite;
using Login.BraneLio.Entity;
using Login.SQLite.Utility;
using Login.BraneLio.Interface;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class TicketDAL : ITicketDAL
    {
        /// <summary>
        /// Environment set by the constructor; every method reads SQLiteConnectionString from it to
        /// get its connection, and the attachment, group and list methods also read UtenteCorrente
        /// for the company code and, on writes, the user code.
        /// </summary>
        private IAmbiente Ambiente;

        #region Costruttore
        /// <summary>
        /// Builds the data access object around one environment. GetConnection is called once here
        /// and its result is discarded, so the work that call does on the database (the existing
        /// comment below describes it) happens when the object is created rather than on the first
        /// query; every method later calls GetConnection again with the same connection string.
        /// </summary>
        public TicketDAL(IAmbiente ambiente)
        {
            // This assignment has to come before the GetConnection call below, which reads the
            // connection string through this field.
            this.Ambiente = ambiente;

            //Crea se non esiste il database
            SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString);
        }
        #endregion

        #region Metodi di I/U/D

        /// <summary>
        /// InsertTestataTicket
        /// </summary>
        /// <param name="e"></param>
        public void InsertTestataTicket(TestataTicket e)
        {
            #region SQL

            // The column list and the VALUES list are matched by position, so a column added to
            // one list must be added at the same position in the other. Placeholders are matched
            // by name to the AddParameter calls below. The note columns run 00 to 79 for
            // TNOTA_SALFA and 00 to 19 for TNOTA_SNUDE and TNOTA_SDATA, and their placeholders are
            // bound by three loops rather than by one call per column.
            string SQL =
                @" INSERT INTO 
                                                A_MYTICKTE
                                                ( CSOCI         
                                                 ,OELEN         
                                                 ,NPROG_IELEN  
                                                 ,CCAUS_STICK         
                                                 ,YCALE         
                                                 ,NPROT_DTICK   
                                                 ,NPROG_DTICK   
                                                 ,CTIPO_DTICK   
                                                 ,OTICK         
                                                 ,KNTEL         
                                                 ,KNTEL_SCELL_1 
                                                 ,KPERS_DRIFE   
                                                 ,CUSER_DAPER   
                                                 ,DAGGI_DAPER   
                                                 ,CUSER_DCHIU   
                                                 ,DAGGI_DCHIU   
                                                 ,CSTAT_DTICK   
                                                 ,KAREA_DCOMP   
                                                 ,BCHIU_DTICK 
                                                 ,TINTE_SEMAI   
                                                 ,BNOTI_SAUTO   
                                                 ,CUSER_DAGGI   
                                                 ,DAGGI         
                                                 ,CGRUP        
                                                 ,BVISI_DCHIU   
                                                 ,CALLE         
                                                 ,TNOTA_SALFA_00
                                                 ,TNOTA_SALFA_01
                                                 ,TNOTA_SALFA_02
                                                 ,TNOTA_SALFA_03
                                                 ,TNOTA_SALFA_04
                                                 ,TNOTA_SALFA_05
                                                 ,TNOTA_SALFA_06
                                                 ,TNOTA_SALFA_07
                                                 ,TNOTA_SALFA_08
                                                 ,TNOTA_SALFA_09
                                                 ,TNOTA_SALFA_10
                                                 ,TNOTA_SALFA_11
                                                 ,TNOTA_SALFA_12
                                                 ,TNOTA_SALFA_13
                                                 ,TNOTA_SALFA_14
                                                 ,TNOTA_SALFA_15
                                                 ,TNOTA_SALFA_16
                                                 ,TNOTA_SALFA_17
                                                 ,TNOTA_SALFA_18
                                                 ,TNOTA_SALFA_19
                                                 ,TNOTA_SALFA_20
                                                 ,TNOTA_SALFA_21
                                                 ,TNOTA_SALFA_22
                                                 ,TNOTA_SALFA_23
                                                 ,TNOTA_SALFA_24
                                                 ,TNOTA_SALFA_25
                                                 ,TNOTA_SALFA_26
                                                 ,TNOTA_SALFA_27
                                                 ,TNOTA_SALFA_28
                                                 ,TNOTA_SALFA_29
                                                 ,TNOTA_SALFA_30
                                                 ,TNOTA_SALFA_31
                                                 ,TNOTA_SALFA_32
                                                 ,TNOTA_SALFA_33
                                                 ,TNOTA_SALFA_34
                                                 ,TNOTA_SALFA_35
                                                 ,TNOTA_SALFA_36
                                                 ,TNOTA_SALFA_37
                                                 ,TNOTA_SALFA_38
                                                 ,TNOTA_SALFA_39
                                                 ,TNOTA_SALFA_40 
                                                 ,TNOTA_SALFA_41 
                                                 ,TNOTA_SALFA_42 
                                                 ,TNOTA_SALFA_43 
                                                 ,TNOTA_SALFA_44 
                                                 ,TNOTA_SALFA_45 
                                                 ,TNOTA_SALFA_46 
                                                 ,TNOTA_SALFA_47 
                                                 ,TNOTA_SALFA_48 
                                                 ,TNOTA_SALFA_49 
                                                 ,TNOTA_SALFA_50 
                                                 ,TNOTA_SALFA_51 
                                                 ,TNOTA_SALFA_52 
                                                 ,TNOTA_SALFA_53 
                                                 ,TNOTA_SALFA_54 
                                                 ,TNOTA_SALFA_55 
                                                 ,TNOTA_SALFA_56 
                                                 ,TNOTA_SALFA_57 
                                                 ,TNOTA_SALFA_58 
                                                 ,TNOTA_SALFA_59 
                                                 ,TNOTA_SALFA_60 
                                                 ,TNOTA_SALFA_61 
                                                 ,TNOTA_SALFA_62 
                                                 ,TNOTA_SALFA_63
                                                 ,TNOTA_SALFA_64 
                                                 ,TNOTA_SALFA_65 
                                                 ,TNOTA_SALFA_66 
                                                 ,TNOTA_SALFA_67 
                                                 ,TNOTA_SALFA_68 
                                                 ,TNOTA_SALFA_69 
                                                 ,TNOTA_SALFA_70 
                                                 ,TNOTA_SALFA_71 
                                                 ,TNOTA_SALFA_72 
                                                 ,TNOTA_SALFA_73 
                                                 ,TNOTA_SALFA_74 
                                                 ,TNOTA_SALFA_75 
                                                 ,TNOTA_SALFA_76 
                                                 ,TNOTA_SALFA_77 
                                                 ,TNOTA_SALFA_78 
                                                 ,TNOTA_SALFA_79 
                                                 ,TNOTA_SNUDE_00
                                                 ,TNOTA_SNUDE_01
                                                 ,TNOTA_SNUDE_02
                                                 ,TNOTA_SNUDE_03
                                                 ,TNOTA_SNUDE_04
                                                 ,TNOTA_SNUDE_05
                                                 ,TNOTA_SNUDE_06
                                                 ,TNOTA_SNUDE_07
                                                 ,TNOTA_SNUDE_08
                                                 ,TNOTA_SNUDE_09
                                                 ,TNOTA_SNUDE_10
                                                 ,TNOTA_SNUDE_11
                                                 ,TNOTA_SNUDE_12
                                                 ,TNOTA_SNUDE_13
                                                 ,TNOTA_SNUDE_14
                                                 ,TNOTA_SNUDE_15
                                                 ,TNOTA_SNUDE_16
                                                 ,TNOTA_SNUDE_17
                                                 ,TNOTA_SNUDE_18
                                                 ,TNOTA_SNUDE_19
                                                 ,TNOTA_SDATA_00
                                                 ,TNOTA_SDATA_01
                                                 ,TNOTA_SDATA_02
                                                 ,TNOTA_SDATA_03
                                                 ,TNOTA_SDATA_04
                                                 ,TNOTA_SDATA_05
                                                 ,TNOTA_SDATA_06
                                                 ,TNOTA_SDATA_07
                                                 ,TNOTA_SDATA_08
                                                 ,TNOTA_SDATA_09
                                                 ,TNOTA_SDATA_10
                                                 ,TNOTA_SDATA_11
                                                 ,TNOTA_SDATA_12
                                                 ,TNOTA_SDATA_13
                                                 ,TNOTA_SDATA_14
                                                 ,TNOTA_SDATA_15
                                                 ,TNOTA_SDATA_16
                                                 ,TNOTA_SDATA_17
                                                 ,TNOTA_SDATA_18
                                                 ,TNOTA_SDATA_19
                                                 ,CANAG  
                                                 ,CINDI
                                                 ,OELEN_DDOCU   
                                                 ,NPROG_IELEN_D 
                                                 ,CCAUS_SDOCU   
                                                 ,YCALE_DDOCU   
                                                 ,NPROT_DDOCU_D 
                                                 ,OARTI        
                                                 ,NSTAT_DINOL
                                                 ,DINIZ_DINOL
                                                 ,DFINE_DINOL
                                                 ,BANNU_DINOL
                                                 ,BERRO_DINOL
                                                 ,TERRO_DINOL
                                                 ,OELEN_DBMSX
                                                 ,NPROG_IELEN_B
                                                )
                                                VALUES
                                                ( @csoci         
                                                 ,@oelen         
                                                 ,@nprog_ielen   
                                                 ,@ccaus_stick         
                                                 ,@ycale         
                                                 ,@nprot_dtick   
                                                 ,@nprog_dtick   
                                                 ,@ctipo_dtick   
                                                 ,@otick         
                                                 ,@kntel         
                                                 ,@kntel_scell_1 
                                                 ,@kpers_drife   
                                                 ,@cuser_daper   
                                                 ,@daggi_daper   
                                                 ,@cuser_dchiu   
                                                 ,@daggi_dchiu   
                                                 ,@cstat_dtick   
                                                 ,@karea_dcomp   
                                                 ,@bchiu_dtick  
                                                 ,@tinte_semai   
                                                 ,@bnoti_sauto   
                                                 ,@cuser_daggi   
                                                 ,@daggi         
                                                 ,@cgrup        
                                                 ,@bvisi_dchiu   
                                                 ,@calle         
                                                 ,@tnota_salfa_00
                                                 ,@tnota_salfa_01
                                                 ,@tnota_salfa_02
                                                 ,@tnota_salfa_03
                                                 ,@tnota_salfa_04
                                                 ,@tnota_salfa_05
                                                 ,@tnota_salfa_06
                                                 ,@tnota_salfa_07
                                                 ,@tnota_salfa_08
                                                 ,@tnota_salfa_09
                                                 ,@tnota_salfa_10
                                                 ,@tnota_salfa_11
                                                 ,@tnota_salfa_12
                                                 ,@tnota_salfa_13
                                                 ,@tnota_salfa_14
                                                 ,@tnota_salfa_15
                                                 ,@tnota_salfa_16
                                                 ,@tnota_salfa_17
                                                 ,@tnota_salfa_18
                                                 ,@tnota_salfa_19
                                                 ,@tnota_salfa_20
                                                 ,@tnota_salfa_21
                                                 ,@tnota_salfa_22
                                                 ,@tnota_salfa_23
                                                 ,@tnota_salfa_24
                                                 ,@tnota_salfa_25
                                                 ,@tnota_salfa_26
                                                 ,@tnota_salfa_27
                                                 ,@tnota_salfa_28
                                                 ,@tnota_salfa_29
                                                 ,@tnota_salfa_30
                                                 ,@tnota_salfa_31
                                                 ,@tnota_salfa_32
                                                 ,@tnota_salfa_33
                                                 ,@tnota_salfa_34
                                                 ,@tnota_salfa_35
                                                 ,@tnota_salfa_36
                                                 ,@tnota_salfa_37
                                                 ,@tnota_salfa_38
                                                 ,@tnota_salfa_39
                                                 ,@tnota_salfa_40
                                                 ,@tnota_salfa_41
                                                 ,@tnota_salfa_42
                                                 ,@tnota_salfa_43
                                                 ,@tnota_salfa_44
                                                 ,@tnota_salfa_45
                                                 ,@tnota_salfa_46
                                                 ,@tnota_salfa_47
                                                 ,@tnota_salfa_48
                                                 ,@tnota_salfa_49
                                                 ,@tnota_salfa_50
                                                 ,@tnota_salfa_51
                                                 ,@tnota_salfa_52
                                                 ,@tnota_salfa_53
                                                 ,@tnota_salfa_54
                                                 ,@tnota_salfa_55
                                                 ,@tnota_salfa_56
                                                 ,@tnota_salfa_57
                                                 ,@tnota_salfa_58
                                                 ,@tnota_salfa_59
                                                 ,@tnota_salfa_60
                                                 ,@tnota_salfa_61
                                                 ,@tnota_salfa_62
                                                 ,@tnota_salfa_63
                                                 ,@tnota_salfa_64
                                                 ,@tnota_salfa_65
                                                 ,@tnota_salfa_66
                                                 ,@tnota_salfa_67
                                                 ,@tnota_salfa_68
                                                 ,@tnota_salfa_69
                                                 ,@tnota_salfa_70
                                                 ,@tnota_salfa_71
                                                 ,@tnota_salfa_72
                                                 ,@tnota_salfa_73
                                                 ,@tnota_salfa_74
                                                 ,@tnota_salfa_75
                                                 ,@tnota_salfa_76
                                                 ,@tnota_salfa_77
                                                 ,@tnota_salfa_78
                                                 ,@tnota_salfa_79
                                                 ,@tnota_snude_00
                                                 ,@tnota_snude_01
                                                 ,@tnota_snude_02
                                                 ,@tnota_snude_03
                                                 ,@tnota_snude_04
                                                 ,@tnota_snude_05
                                                 ,@tnota_snude_06
                                                 ,@tnota_snude_07
                                                 ,@tnota_snude_08
                                                 ,@tnota_snude_09
                                                 ,@tnota_snude_10
                                                 ,@tnota_snude_11
                                                 ,@tnota_snude_12
                                                 ,@tnota_snude_13
                                                 ,@tnota_snude_14
                                                 ,@tnota_snude_15
                                                 ,@tnota_snude_16
                                                 ,@tnota_snude_17
                                                 ,@tnota_snude_18
                                                 ,@tnota_snude_19
                                                 ,@tnota_sdata_00
                                                 ,@tnota_sdata_01
                                                 ,@tnota_sdata_02
                                                 ,@tnota_sdata_03
                                                 ,@tnota_sdata_04
                                                 ,@tnota_sdata_05
                                                 ,@tnota_sdata_06
                                                 ,@tnota_sdata_07
                                                 ,@tnota_sdata_08
                                                 ,@tnota_sdata_09
                                                 ,@tnota_sdata_10
                                                 ,@tnota_sdata_11
                                                 ,@tnota_sdata_12
                                                 ,@tnota_sdata_13
                                                 ,@tnota_sdata_14
                                                 ,@tnota_sdata_15
                                                 ,@tnota_sdata_16
                                                 ,@tnota_sdata_17
                                                 ,@tnota_sdata_18
                                                 ,@tnota_sdata_19
                                                 ,@canag
                                                 ,@cindi
                                                 ,@oelen_ddocu   
                                                 ,@nprog_ielen_d 
                                                 ,@ccaus_sdocu   
                                                 ,@ycale_ddocu   
                                                 ,@nprot_ddocu_d 
                                                 ,@oarti   
                                                 ,@nstat_dinol
                                                 ,@diniz_dinol
                                                 ,@dfine_dinol
                                                 ,@bannu_dinol
                                                 ,@berro_dinol
                                                 ,@terro_dinol
                                                 ,@oelen_dbmsx
                                                 ,@nprog_ielen_b
                                                ) ";
            #endregion

            // The command is built on the connection from SQLiteSingleConnection. Disposing it at
            // the end of the using block releases only the command, not that connection, which the
            // next method requests again by the same connection string.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQL, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                //Testata
                SupportDAL.AddParameter(cmd, "csoci", e.CodiceSocietario);
                // CSOCI, OELEN and NPROG_IELEN are the three values that UpdateTestataTicket and
                // the non-definitive branch of DeleteTestataTicket use to find this row again in
                // A_MYTICKTE. GetNewId computes a next OELEN from the current maximum in that
                // table.
                SupportDAL.AddParameter(cmd, "oelen", e.IdElaborazione);
                SupportDAL.AddParameter(cmd, "nprog_ielen", e.ProgressivoElaborazione);

                // PKRecord gives the four-part key Causale, Anno, Numero, Progressivo; the
                // definitive branch of DeleteTestataTicket matches MYTICKTE on these four, and
                // GetListaTestateTicket filters on them through its PkTicketDefinitivo argument.
                SupportDAL.AddParameter(cmd, "ccaus_stick", e.PKRecord.Causale);
                SupportDAL.AddParameter(cmd, "ycale", e.PKRecord.Anno);
                SupportDAL.AddParameter(cmd, "nprot_dtick", e.PKRecord.Numero);
                SupportDAL.AddParameter(cmd, "nprog_dtick", e.PKRecord.Progressivo);

                // Only Codice is stored for TipoTicket, UtenteApertura, UtenteChiusura,
                // StatoTicket, UtenteUltimaModifica and GruppoIncaricato. Each of these objects
                // must therefore be non-null, otherwise the property access throws
                // NullReferenceException before the command executes and nothing is written.
                SupportDAL.AddParameter(cmd, "ctipo_dtick", e.TipoTicket.Codice);
                SupportDAL.AddParameter(cmd, "otick", e.IdUnivocoTicket);

                SupportDAL.AddParameter(cmd, "kntel", e.NrTelefono);
                SupportDAL.AddParameter(cmd, "kntel_scell_1", e.NrTelCellulare);
                SupportDAL.AddParameter(cmd, "kpers_drife", e.PersonaDiRiferimento);

                SupportDAL.AddParameter(cmd, "cuser_daper", e.UtenteApertura.Codice);
                SupportDAL.AddParameter(cmd, "daggi_daper", e.DataOraApertura);

                SupportDAL.AddParameter(cmd, "cuser_dchiu", e.UtenteChiusura.Codice);
                SupportDAL.AddParameter(cmd, "daggi_dchiu", e.DataOraChiusura);

                SupportDAL.AddParameter(cmd, "cstat_dtick", e.StatoTicket.Codice);

                // The area is stored as the string that
                // TestataTicket.GetStringFromCodiceAreaTicket returns. GetListaTestateTicket
                // compares KAREA_DCOMP with the output of the same function, so a stored row and
                // the filter match only while both sides use this conversion.
                SupportDAL.AddParameter(cmd, "karea_dcomp", TestataTicket.GetStringFromCodiceAreaTicket(e.AreaCompetenza));
                // IsChiuso and IsNotificaAutomatica are passed as bool values.
                // GetListaTestateTicket filters BCHIU_DTICK against the text 'S' or 'N', so the
                // stored form of this column depends on how SupportDAL.AddParameter converts a
                // bool.
                SupportDAL.AddParameter(cmd, "bchiu_dtick", e.IsChiuso);
                SupportDAL.AddParameter(cmd, "tinte_semai", e.EMailAddress);
                SupportDAL.AddParameter(cmd, "bnoti_sauto", e.IsNotificaAutomatica);

                SupportDAL.AddParameter(cmd, "cuser_daggi", e.UtenteUltimaModifica.Codice);
                // DAGGI takes the local clock at the moment of the call, not a value from the
                // entity, so the caller cannot choose the modification time written here;
                // UpdateTestataTicket does the same.
                SupportDAL.AddParameter(cmd, "daggi", DateTime.Now);
                SupportDAL.AddParameter(cmd, "cgrup", e.GruppoIncaricato.Codice);
                SupportDAL.AddParameter(cmd, "bvisi_dchiu", e.IsVisionataChiusuraDaProprietario);
                SupportDAL.AddParameter(cmd, "calle", e.CodiceAllegato);

                // Binds one parameter per list element, named from its zero-padded index: element
                // 7 becomes tnota_salfa_07 and element 42 becomes tnota_salfa_42. The SQL names
                // slots 00 to 79, so an 80-element list gives each slot a value, while a shorter
                // list binds only the slots below its count. Count() is the LINQ extension and is
                // evaluated again each time the loop condition is tested.
                for (int x = 0; x < e.NoteAlfaNumeriche.Count(); x++)
                {
                    // The D2 format pads the index to two digits, so index 0 gives "00" and
                    // matches the 00 suffix used in the SQL text.
                    string nomeCampo = "tnota_salfa_" + x.ToString("D2");
                    SupportDAL.AddParameter(cmd, nomeCampo, e.NoteAlfaNumeriche[x]);
                }

                // Same naming scheme for the numeric notes, slots 00 to 19: element 3 binds
                // tnota_snude_03.
                for (int x = 0; x < e.NoteNumeriche.Count(); x++)
                {
                    string nomeCampo = "tnota_snude_" + x.ToString("D2");
                    SupportDAL.AddParameter(cmd, nomeCampo, e.NoteNumeriche[x]);
                }

                // Same naming scheme for the date notes, slots 00 to 19 of TNOTA_SDATA.
                for (int x = 0; x < e.NoteDate.Count(); x++)
                {
                    string nomeCampo = "tnota_sdata_" + x.ToString("D2");
                    SupportDAL.AddParameter(cmd, nomeCampo, e.NoteDate[x]);
                }

                // CANAG and CINDI are written from CodiceInternoSoggetto and
                // CodiceIndirizzoSoggetto. The CANAG_SCLIE_G and CINDI_DCLIE_G columns that
                // UpdateClienteSuTicketProvvisoriDaTicketDefinitivi fills are different columns,
                // and this insert does not write them.
                SupportDAL.AddParameter(cmd, "canag", e.CodiceInternoSoggetto);
                SupportDAL.AddParameter(cmd, "cindi", e.CodiceIndirizzoSoggetto);
                SupportDAL.AddParameter(cmd, "oelen_ddocu", e.IdElaborazioneDocTemporaneo);
                SupportDAL.AddParameter(cmd, "nprog_ielen_d", e.ProgressivoElaborazioneDocTemporaneo);
                // PkDocDefinitivo, and InfoIntoltro below, are dereferenced without a null check,
                // so both must be set on the entity before the call.
                SupportDAL.AddParameter(cmd, "ccaus_sdocu", e.PkDocDefinitivo.CausaleDocumento);
                SupportDAL.AddParameter(cmd, "ycale_ddocu", e.PkDocDefinitivo.AnnoDocumento);
                SupportDAL.AddParameter(cmd, "nprot_ddocu_d", e.PkDocDefinitivo.NumeroDocumento);
                SupportDAL.AddParameter(cmd, "oarti", e.CodiceInternoArticolo);
                // The *_DINOL values come from InfoIntoltro. NSTAT_DINOL is the column that
                // UpdateClienteSuTicketProvvisoriDaTicketDefinitivi tests for 99, and OELEN_DBMSX
                // with NPROG_IELEN_B is the pair it uses to find the matching MYTICKTE row.
                SupportDAL.AddParameter(cmd, "nstat_dinol", e.InfoIntoltro.Stato);
                SupportDAL.AddParameter(cmd, "diniz_dinol", e.InfoIntoltro.Inizio);
                SupportDAL.AddParameter(cmd, "dfine_dinol", e.InfoIntoltro.Fine);
                SupportDAL.AddParameter(cmd, "bannu_dinol", e.InfoIntoltro.IsAnnullato);
                SupportDAL.AddParameter(cmd, "berro_dinol", e.InfoIntoltro.IsErrore);
                SupportDAL.AddParameter(cmd, "terro_dinol", e.InfoIntoltro.MessaggioErrore);
                SupportDAL.AddParameter(cmd, "oelen_dbmsx", e.InfoIntoltro.IdElaborazioneBMS);
                SupportDAL.AddParameter(cmd, "nprog_ielen_b", e.InfoIntoltro.ProgressivoElaborazioneBMS);

                // Runs the insert. The affected-row count is not used; if the table declares a
                // key, inserting the same key twice makes the driver raise an exception here.
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// UpdateTestataTicket
        /// </summary>
        /// <param name="e"></param>
        public void UpdateTestataTicket(TestataTicket e)
        {
            #region SQL

            // Every column except the three key columns in the WHERE clause is overwritten, so the
            // entity must carry complete values: a field left empty on the entity replaces
            // whatever was stored. If no row has that CSOCI, OELEN and NPROG_IELEN, the statement
            // changes nothing and no error is raised.
            string SQL =
                @" UPDATE A_MYTICKTE SET
                                                  CCAUS_STICK    = @ccaus_stick       
                                                 ,YCALE          = @ycale         
                                                 ,NPROT_DTICK    = @nprot_dtick   
                                                 ,NPROG_DTICK    = @nprog_dtick   
                                                 ,CTIPO_DTICK    = @ctipo_dtick   
                                                 ,OTICK          = @otick         
                                                 ,KNTEL          = @kntel         
                                                 ,KNTEL_SCELL_1  = @kntel_scell_1 
                                                 ,KPERS_DRIFE    = @kpers_drife   
                                                 ,CUSER_DAPER    = @cuser_daper   
                                                 ,DAGGI_DAPER    = @daggi_daper   
                                                 ,CUSER_DCHIU    = @cuser_dchiu   
                                                 ,DAGGI_DCHIU    = @daggi_dchiu   
                                                 ,CSTAT_DTICK    = @cstat_dtick   
                                                 ,KAREA_DCOMP    = @karea_dcomp   
                                                 ,BCHIU_DTICK    = @bchiu_dtick   
                                                 ,TINTE_SEMAI    = @tinte_semai   
                                                 ,BNOTI_SAUTO    = @bnoti_sauto   
                                                 ,CUSER_DAGGI    = @cuser_daggi   
                                                 ,DAGGI          = @daggi         
                                                 ,CGRUP          = @cgrup         
                                                 ,BVISI_DCHIU    = @bvisi_dchiu   
                                                 ,CALLE          = @calle         
                                                 ,TNOTA_SALFA_00 = @tnota_salfa_00
                                                 ,TNOTA_SALFA_01 = @tnota_salfa_01
                                                 ,TNOTA_SALFA_02 = @tnota_salfa_02
                                                 ,TNOTA_SALFA_03 = @tnota_salfa_03
                                                 ,TNOTA_SALFA_04 = @tnota_salfa_04
                                                 ,TNOTA_SALFA_05 = @tnota_salfa_05
                                                 ,TNOTA_SALFA_06 = @tnota_salfa_06
                                                 ,TNOTA_SALFA_07 = @tnota_salfa_07
                                                 ,TNOTA_SALFA_08 = @tnota_salfa_08
                                                 ,TNOTA_SALFA_09 = @tnota_salfa_09
                                                 ,TNOTA_SALFA_10 = @tnota_salfa_10
                                                 ,TNOTA_SALFA_11 = @tnota_salfa_11
                                                 ,TNOTA_SALFA_12 = @tnota_salfa_12
                                                 ,TNOTA_SALFA_13 = @tnota_salfa_13
                                                 ,TNOTA_SALFA_14 = @tnota_salfa_14
                                                 ,TNOTA_SALFA_15 = @tnota_salfa_15
                                                 ,TNOTA_SALFA_16 = @tnota_salfa_16
                                                 ,TNOTA_SALFA_17 = @tnota_salfa_17
                                                 ,TNOTA_SALFA_18 = @tnota_salfa_18
                                                 ,TNOTA_SALFA_19 = @tnota_salfa_19
                                                 ,TNOTA_SALFA_20 = @tnota_salfa_20
                                                 ,TNOTA_SALFA_21 = @tnota_salfa_21
                                                 ,TNOTA_SALFA_22 = @tnota_salfa_22
                                                 ,TNOTA_SALFA_23 = @tnota_salfa_23
                                                 ,TNOTA_SALFA_24 = @tnota_salfa_24
                                                 ,TNOTA_SALFA_25 = @tnota_salfa_25
                                                 ,TNOTA_SALFA_26 = @tnota_salfa_26
                                                 ,TNOTA_SALFA_27 = @tnota_salfa_27
                                                 ,TNOTA_SALFA_28 = @tnota_salfa_28
                                                 ,TNOTA_SALFA_29 = @tnota_salfa_29
                                                 ,TNOTA_SALFA_30 = @tnota_salfa_30
                                                 ,TNOTA_SALFA_31 = @tnota_salfa_31
                                                 ,TNOTA_SALFA_32 = @tnota_salfa_32
                                                 ,TNOTA_SALFA_33 = @tnota_salfa_33
                                                 ,TNOTA_SALFA_34 = @tnota_salfa_34
                                                 ,TNOTA_SALFA_35 = @tnota_salfa_35
                                                 ,TNOTA_SALFA_36 = @tnota_salfa_36
                                                 ,TNOTA_SALFA_37 = @tnota_salfa_37
                                                 ,TNOTA_SALFA_38 = @tnota_salfa_38
                                                 ,TNOTA_SALFA_39 = @tnota_salfa_39
                                                 ,TNOTA_SALFA_40 = @tnota_salfa_40
                                                 ,TNOTA_SALFA_41 = @tnota_salfa_41
                                                 ,TNOTA_SALFA_42 = @tnota_salfa_42
                                                 ,TNOTA_SALFA_43 = @tnota_salfa_43
                                                 ,TNOTA_SALFA_44 = @tnota_salfa_44
                                                 ,TNOTA_SALFA_45 = @tnota_salfa_45
                                                 ,TNOTA_SALFA_46 = @tnota_salfa_46
                                                 ,TNOTA_SALFA_47 = @tnota_salfa_47
                                                 ,TNOTA_SALFA_48 = @tnota_salfa_48
                                                 ,TNOTA_SALFA_49 = @tnota_salfa_49
                                                 ,TNOTA_SALFA_50 = @tnota_salfa_50
                                                 ,TNOTA_SALFA_51 = @tnota_salfa_51
                                                 ,TNOTA_SALFA_52 = @tnota_salfa_52
                                                 ,TNOTA_SALFA_53 = @tnota_salfa_53
                                                 ,TNOTA_SALFA_54 = @tnota_salfa_54
                                                 ,TNOTA_SALFA_55 = @tnota_salfa_55
                                                 ,TNOTA_SALFA_56 = @tnota_salfa_56
                                                 ,TNOTA_SALFA_57 = @tnota_salfa_57
                                                 ,TNOTA_SALFA_58 = @tnota_salfa_58
                                                 ,TNOTA_SALFA_59 = @tnota_salfa_59
                                                 ,TNOTA_SALFA_60 = @tnota_salfa_60
                                                 ,TNOTA_SALFA_61 = @tnota_salfa_61
                                                 ,TNOTA_SALFA_62 = @tnota_salfa_62
                                                 ,TNOTA_SALFA_63 = @tnota_salfa_63
                                                 ,TNOTA_SALFA_64 = @tnota_salfa_64
                                                 ,TNOTA_SALFA_65 = @tnota_salfa_65
                                                 ,TNOTA_SALFA_66 = @tnota_salfa_66
                                                 ,TNOTA_SALFA_67 = @tnota_salfa_67
                                                 ,TNOTA_SALFA_68 = @tnota_salfa_68
                                                 ,TNOTA_SALFA_69 = @tnota_salfa_69
                                                 ,TNOTA_SALFA_70 = @tnota_salfa_70
                                                 ,TNOTA_SALFA_71 = @tnota_salfa_71
                                                 ,TNOTA_SALFA_72 = @tnota_salfa_72
                                                 ,TNOTA_SALFA_73 = @tnota_salfa_73
                                                 ,TNOTA_SALFA_74 = @tnota_salfa_74
                                                 ,TNOTA_SALFA_75 = @tnota_salfa_75
                                                 ,TNOTA_SALFA_76 = @tnota_salfa_76
                                                 ,TNOTA_SALFA_77 = @tnota_salfa_77
                                                 ,TNOTA_SALFA_78 = @tnota_salfa_78
                                                 ,TNOTA_SALFA_79 = @tnota_salfa_79
                                                 ,TNOTA_SNUDE_00 = @tnota_snude_00
                                                 ,TNOTA_SNUDE_01 = @tnota_snude_01
                                                 ,TNOTA_SNUDE_02 = @tnota_snude_02
                                                 ,TNOTA_SNUDE_03 = @tnota_snude_03
                                                 ,TNOTA_SNUDE_04 = @tnota_snude_04
                                                 ,TNOTA_SNUDE_05 = @tnota_snude_05
                                                 ,TNOTA_SNUDE_06 = @tnota_snude_06
                                                 ,TNOTA_SNUDE_07 = @tnota_snude_07
                                                 ,TNOTA_SNUDE_08 = @tnota_snude_08
                                                 ,TNOTA_SNUDE_09 = @tnota_snude_09
                                                 ,TNOTA_SNUDE_10 = @tnota_snude_10
                                                 ,TNOTA_SNUDE_11 = @tnota_snude_11
                                                 ,TNOTA_SNUDE_12 = @tnota_snude_12
                                                 ,TNOTA_SNUDE_13 = @tnota_snude_13
                                                 ,TNOTA_SNUDE_14 = @tnota_snude_14
                                                 ,TNOTA_SNUDE_15 = @tnota_snude_15
                                                 ,TNOTA_SNUDE_16 = @tnota_snude_16
                                                 ,TNOTA_SNUDE_17 = @tnota_snude_17
                                                 ,TNOTA_SNUDE_18 = @tnota_snude_18
                                                 ,TNOTA_SNUDE_19 = @tnota_snude_19
                                                 ,TNOTA_SDATA_00 = @tnota_sdata_00
                                                 ,TNOTA_SDATA_01 = @tnota_sdata_01
                                                 ,TNOTA_SDATA_02 = @tnota_sdata_02
                                                 ,TNOTA_SDATA_03 = @tnota_sdata_03
                                                 ,TNOTA_SDATA_04 = @tnota_sdata_04
                                                 ,TNOTA_SDATA_05 = @tnota_sdata_05
                                                 ,TNOTA_SDATA_06 = @tnota_sdata_06
                                                 ,TNOTA_SDATA_07 = @tnota_sdata_07
                                                 ,TNOTA_SDATA_08 = @tnota_sdata_08
                                                 ,TNOTA_SDATA_09 = @tnota_sdata_09
                                                 ,TNOTA_SDATA_10 = @tnota_sdata_10
                                                 ,TNOTA_SDATA_11 = @tnota_sdata_11
                                                 ,TNOTA_SDATA_12 = @tnota_sdata_12
                                                 ,TNOTA_SDATA_13 = @tnota_sdata_13
                                                 ,TNOTA_SDATA_14 = @tnota_sdata_14
                                                 ,TNOTA_SDATA_15 = @tnota_sdata_15
                                                 ,TNOTA_SDATA_16 = @tnota_sdata_16
                                                 ,TNOTA_SDATA_17 = @tnota_sdata_17
                                                 ,TNOTA_SDATA_18 = @tnota_sdata_18
                                                 ,TNOTA_SDATA_19 = @tnota_sdata_19
                                                 ,CANAG          = @canag
                                                 ,CINDI          = @cindi
                                                 ,OELEN_DDOCU    = @oelen_ddocu   
                                                 ,NPROG_IELEN_D  = @nprog_ielen_d 
                                                 ,CCAUS_SDOCU    = @ccaus_sdocu   
                                                 ,YCALE_DDOCU    = @ycale_ddocu   
                                                 ,NPROT_DDOCU_D  = @nprot_ddocu_d 
                                                 ,OARTI          = @oarti   
                                                 ,NSTAT_DINOL    = @nstat_dinol
                                                 ,DINIZ_DINOL    = @diniz_dinol
                                                 ,DFINE_DINOL    = @dfine_dinol
                                                 ,BANNU_DINOL    = @bannu_dinol
                                                 ,BERRO_DINOL    = @berro_dinol
                                                 ,TERRO_DINOL    = @terro_dinol
                                                 ,OELEN_DBMSX    = @oelen_dbmsx
                                                 ,NPROG_IELEN_B  = @nprog_ielen_b
                                              WHERE CSOCI = @csoci
                                                AND OELEN = @oelen
                                                AND NPROG_IELEN = @nprog_ielen";
            #endregion

            // Binds the same parameters as InsertTestataTicket, with the same sources. Here csoci,
            // oelen and nprog_ielen feed only the WHERE clause, so this method can never change
            // those three values, while the PKRecord key columns are rewritten.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQL, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                //Testata
                SupportDAL.AddParameter(cmd, "csoci", e.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "oelen", e.IdElaborazione);
                SupportDAL.AddParameter(cmd, "nprog_ielen", e.ProgressivoElaborazione);

                SupportDAL.AddParameter(cmd, "ccaus_stick", e.PKRecord.Causale);
                SupportDAL.AddParameter(cmd, "ycale", e.PKRecord.Anno);
                SupportDAL.AddParameter(cmd, "nprot_dtick", e.PKRecord.Numero);
                SupportDAL.AddParameter(cmd, "nprog_dtick", e.PKRecord.Progressivo);

                SupportDAL.AddParameter(cmd, "ctipo_dtick", e.TipoTicket.Codice);
                SupportDAL.AddParameter(cmd, "otick", e.IdUnivocoTicket);

                SupportDAL.AddParameter(cmd, "kntel", e.NrTelefono);
                SupportDAL.AddParameter(cmd, "kntel_scell_1", e.NrTelCellulare);
                SupportDAL.AddParameter(cmd, "kpers_drife", e.PersonaDiRiferimento);

                SupportDAL.AddParameter(cmd, "cuser_daper", e.UtenteApertura.Codice);
                SupportDAL.AddParameter(cmd, "daggi_daper", e.DataOraApertura);

                SupportDAL.AddParameter(cmd, "cuser_dchiu", e.UtenteChiusura.Codice);
                SupportDAL.AddParameter(cmd, "daggi_dchiu", e.DataOraChiusura);

                SupportDAL.AddParameter(cmd, "cstat_dtick", e.StatoTicket.Codice);

                SupportDAL.AddParameter(cmd, "karea_dcomp", TestataTicket.GetStringFromCodiceAreaTicket(e.AreaCompetenza));
                SupportDAL.AddParameter(cmd, "bchiu_dtick", e.IsChiuso);
                SupportDAL.AddParameter(cmd, "tinte_semai", e.EMailAddress);
                SupportDAL.AddParameter(cmd, "bnoti_sauto", e.IsNotificaAutomatica);

                SupportDAL.AddParameter(cmd, "cuser_daggi", e.UtenteUltimaModifica.Codice);
                // DAGGI is refreshed with the current time on every update, whatever the entity
                // holds.
                SupportDAL.AddParameter(cmd, "daggi", DateTime.Now);
                SupportDAL.AddParameter(cmd, "cgrup", e.GruppoIncaricato.Codice);
                SupportDAL.AddParameter(cmd, "bvisi_dchiu", e.IsVisionataChiusuraDaProprietario);
                SupportDAL.AddParameter(cmd, "calle", e.CodiceAllegato);

                // Note parameters are named by zero-padded index exactly as in the insert; the SET
                // list names the same 80, 20 and 20 slots.
                for (int x = 0; x < e.NoteAlfaNumeriche.Count(); x++)
                {
                    string nomeCampo = "tnota_salfa_" + x.ToString("D2");
                    SupportDAL.AddParameter(cmd, nomeCampo, e.NoteAlfaNumeriche[x]);
                }

                for (int x = 0; x < e.NoteNumeriche.Count(); x++)
                {
                    string nomeCampo = "tnota_snude_" + x.ToString("D2");
                    SupportDAL.AddParameter(cmd, nomeCampo, e.NoteNumeriche[x]);
                }

                for (int x = 0; x < e.NoteDate.Count(); x++)
                {
                    string nomeCampo = "tnota_sdata_" + x.ToString("D2");
                    SupportDAL.AddParameter(cmd, nomeCampo, e.NoteDate[x]);
                }

                SupportDAL.AddParameter(cmd, "canag", e.CodiceInternoSoggetto);
                SupportDAL.AddParameter(cmd, "cindi", e.CodiceIndirizzoSoggetto);
                SupportDAL.AddParameter(cmd, "oelen_ddocu", e.IdElaborazioneDocTemporaneo);
                SupportDAL.AddParameter(cmd, "nprog_ielen_d", e.ProgressivoElaborazioneDocTemporaneo);
                SupportDAL.AddParameter(cmd, "ccaus_sdocu", e.PkDocDefinitivo.CausaleDocumento);
                SupportDAL.AddParameter(cmd, "ycale_ddocu", e.PkDocDefinitivo.AnnoDocumento);
                SupportDAL.AddParameter(cmd, "nprot_ddocu_d", e.PkDocDefinitivo.NumeroDocumento);
                SupportDAL.AddParameter(cmd, "oarti", e.CodiceInternoArticolo);
                SupportDAL.AddParameter(cmd, "nstat_dinol", e.InfoIntoltro.Stato);
                SupportDAL.AddParameter(cmd, "diniz_dinol", e.InfoIntoltro.Inizio);
                SupportDAL.AddParameter(cmd, "dfine_dinol", e.InfoIntoltro.Fine);
                SupportDAL.AddParameter(cmd, "bannu_dinol", e.InfoIntoltro.IsAnnullato);
                SupportDAL.AddParameter(cmd, "berro_dinol", e.InfoIntoltro.IsErrore);
                SupportDAL.AddParameter(cmd, "terro_dinol", e.InfoIntoltro.MessaggioErrore);
                SupportDAL.AddParameter(cmd, "oelen_dbmsx", e.InfoIntoltro.IdElaborazioneBMS);
                SupportDAL.AddParameter(cmd, "nprog_ielen_b", e.InfoIntoltro.ProgressivoElaborazioneBMS);

                // The number of changed rows is ignored, so a call that matches no row returns
                // normally and the caller cannot tell it apart from a successful update.
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// DeleteTestataTicket
        /// </summary>
        /// <param name="e"></param>
        public void DeleteTestataTicket(IProvvisorioODefinitivo e)
        {
            #region SQL

            // The flag chooses both the table and the key. True deletes from MYTICKTE by the
            // four-part PKRecord key; false deletes from A_MYTICKTE by company, OELEN and
            // NPROG_IELEN. The same flag is tested again when binding, so the chosen SQL and the
            // bound parameters always belong to the same branch.
            string SQL = string.Empty;

            if (e.IsDefinitivoOProvvisorio)
            {
                // The placeholders nprot_ddocu and nprog_ddocu carry PKRecord.Numero and
                // PKRecord.Progressivo; renaming either one means changing the AddParameter call
                // with the same name in the first binding branch below.
                SQL = @"DELETE FROM
                                    MYTICKTE
                                WHERE  
                                    CSOCI = @csoci
                                AND CCAUS_STICK = @ccaus_stick
                                AND YCALE = @ycale
                                AND NPROT_DTICK = @nprot_ddocu
                                AND NPROG_DTICK = @nprog_ddocu";
            }
            else
            {
                // A_MYTICKTE is addressed by the same three-column key that UpdateTestataTicket
                // uses in its WHERE clause.
                SQL = @"DELETE FROM
                                    A_MYTICKTE
                                WHERE  
                                    CSOCI = @csoci
                                AND OELEN = @oelen
                                AND NPROG_IELEN = @nprog_ielen";
            }
            #endregion

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQL, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                // CSOCI comes from the entity here, unlike the attachment methods, which use the
                // current user's company code.
                SupportDAL.AddParameter(cmd, "csoci", e.CodiceSocietario);

                if (e.IsDefinitivoOProvvisorio)
                {
                    SupportDAL.AddParameter(cmd, "ccaus_stick", e.PKRecord.Causale);
                    SupportDAL.AddParameter(cmd, "ycale", e.PKRecord.Anno);
                    SupportDAL.AddParameter(cmd, "nprot_ddocu", e.PKRecord.Numero);
                    SupportDAL.AddParameter(cmd, "nprog_ddocu", e.PKRecord.Progressivo);
                }
                else
                {
                    SupportDAL.AddParameter(cmd, "oelen", e.IdElaborazione);
                    SupportDAL.AddParameter(cmd, "nprog_ielen", e.ProgressivoElaborazione);
                }
                // Deleting a key that has no row is not an error in SQLite; ExecuteNonQuery then
                // affects zero rows and the method returns normally.
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// GetNewId
        /// </summary>
        /// <param name="IsDefinitivoOProvvisorio"></param>
        /// <returns></returns>
        public int GetNewId(bool IsDefinitivoOProvvisorio)
        {
            // Computes the next OELEN as the largest OELEN in A_MYTICKTE plus one. The query has
            // no CSOCI filter, so the maximum is taken across all companies in that table.
            int id = 0;

            #region SQL

            // MAX over an empty table gives NULL, which IFNULL turns into 0, so the first id
            // returned is 1. With a largest OELEN of 41 the query yields 41 and the method returns
            // 42.
            string SQL = @"SELECT
                                             IFNULL(MAX(TEM.OELEN),0) AS ID
                                         FROM
                                             A_MYTICKTE  TEM";
            #endregion

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQL, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                // The null check maps a missing scalar to 0, which also yields 1 after the
                // increment at the end.
                object val = SupportDAL.GetSQLiteExecuteScalar(cmd);

                if (val == null)
                {
                    id = 0;
                }
                else
                {
                    // The value is converted through its string form: a stored 41 becomes "41" and
                    // then the integer 41. Convert.ToInt32 throws OverflowException if the maximum
                    // does not fit in Int32, and FormatException if the text is not an integer.
                    id = Convert.ToInt32(val.ToString());
                }
            }

            // The increment happens here rather than in the query, so id holds the current maximum
            // until this point.
            return id + 1;
        }

        /// <summary>
        /// GetListaTestateTicket
        /// </summary>
        /// <param name="IsDefinitivoOProvvisorio"></param>
        /// <param name="IdTicketProvvisorio"></param>
        /// <param name="Area"></param>
        /// <param name="CodiceTipoTicket"></param>
        /// <param name="IdUnivocoTicket"></param>
        /// <param name="CodiceUtenteApertura"></param>
        /// <param name="DataInserimentoInizio"></param>
        /// <param name="DataOraInserimentoFine"></param>
        /// <param name="PkTicketDefinitivo"></param>
        /// <param name="CodiceStatoTicket"></param>
        /// <param name="IsChiuso"></param>
        /// <param name="IdElaborazioneDocTemporaneo"></param>
        /// <param name="PkDoc"></param>
        /// <param name="DataInizioValidita"></param>
        /// <param name="DataFineValidita"></param>
        /// <returns></returns>
        public List<TestataTicket> GetListaTestateTicket(bool IsDefinitivoOProvvisorio,
                                                         int? IdTicketProvvisorio,
                                                         AreaTicket Area,
                                                         string CodiceTipoTicket,
                                                         int? IdUnivocoTicket,
                                                         string CodiceUtenteApertura,
                                                         DateTime? DataInserimentoInizio,
                                                         DateTime? DataOraInserimentoFine,
                                                         PKEntity PkTicketDefinitivo,
                                                         string CodiceStatoTicket,
                                                         bool? IsChiuso,
                                                         int? IdElaborazioneDocTemporaneo, 
                                                         ChiaveDocumento PkDoc,
                                                         DateTime? DataInizioValidita,
                                                         DateTime? DataFineValidita,
                                                         bool? IsNonDaDocumento,
                                                         string StatoElaborazione)
        {
            // Builds a single SELECT in stages: a shared column list, a tail that depends on the
            // table and ends with FROM, a WHERE on CSOCI, and then one AND fragment for each
            // filter that was supplied. String filters go in as bound parameters, while numeric,
            // boolean, area and date filters are written into the SQL text. A null or empty
            // argument adds no condition at all.
            List<TestataTicket> lTestate = new List<TestataTicket>();

            string SQL;
            string txtWhere = string.Empty;

            // These columns are selected from whichever table the tail names, so each of them,
            // including DINIZ_DVALI and DFINE_DVALI used by the validity filters, must exist under
            // the same name in both A_MYTICKTE and MYTICKTE. Columns that exist in only one of the
            // tables go in the tail chosen next.
            SQL = @"SELECT
                             TES.CSOCI         
                            ,TES.CCAUS_STICK         
                            ,TES.YCALE         
                            ,TES.NPROT_DTICK   
                            ,TES.NPROG_DTICK   
                            ,TES.CTIPO_DTICK   
                            ,TES.OTICK         
                            ,TES.KNTEL         
                            ,TES.KNTEL_SCELL_1 
                            ,TES.KPERS_DRIFE   
                            ,TES.CUSER_DAPER   
                            ,TES.DAGGI_DAPER   
                            ,TES.CUSER_DCHIU   
                            ,TES.DAGGI_DCHIU   
                            ,TES.CSTAT_DTICK   
                            ,TES.KAREA_DCOMP   
                            ,TES.BCHIU_DTICK  
                            ,TES.TINTE_SEMAI   
                            ,TES.BNOTI_SAUTO   
                            ,TES.CUSER_DAGGI   
                            ,TES.DAGGI         
                            ,TES.CGRUP         
                            ,TES.BVISI_DCHIU   
                            ,TES.CALLE         
                            ,TES.TNOTA_SALFA_00
                            ,TES.TNOTA_SALFA_01
                            ,TES.TNOTA_SALFA_02
                            ,TES.TNOTA_SALFA_03
                            ,TES.TNOTA_SALFA_04
                            ,TES.TNOTA_SALFA_05
                            ,TES.TNOTA_SALFA_06
                            ,TES.TNOTA_SALFA_07
                            ,TES.TNOTA_SALFA_08
                            ,TES.TNOTA_SALFA_09
                            ,TES.TNOTA_SALFA_10
                            ,TES.TNOTA_SALFA_11
                            ,TES.TNOTA_SALFA_12
                            ,TES.TNOTA_SALFA_13
                            ,TES.TNOTA_SALFA_14
                            ,TES.TNOTA_SALFA_15
                            ,TES.TNOTA_SALFA_16
                            ,TES.TNOTA_SALFA_17
                            ,TES.TNOTA_SALFA_18
                            ,TES.TNOTA_SALFA_19
                            ,TES.TNOTA_SALFA_20
                            ,TES.TNOTA_SALFA_21
                            ,TES.TNOTA_SALFA_22
                            ,TES.TNOTA_SALFA_23
                            ,TES.TNOTA_SALFA_24
                            ,TES.TNOTA_SALFA_25
                            ,TES.TNOTA_SALFA_26
                            ,TES.TNOTA_SALFA_27
                            ,TES.TNOTA_SALFA_28
                            ,TES.TNOTA_SALFA_29
                            ,TES.TNOTA_SALFA_30
                            ,TES.TNOTA_SALFA_31
                            ,TES.TNOTA_SALFA_32
                            ,TES.TNOTA_SALFA_33
                            ,TES.TNOTA_SALFA_34
                            ,TES.TNOTA_SALFA_35
                            ,TES.TNOTA_SALFA_36
                            ,TES.TNOTA_SALFA_37
                            ,TES.TNOTA_SALFA_38
                            ,TES.TNOTA_SALFA_39
                            ,TES.TNOTA_SALFA_40
                            ,TES.TNOTA_SALFA_41
                            ,TES.TNOTA_SALFA_42
                            ,TES.TNOTA_SALFA_43
                            ,TES.TNOTA_SALFA_44
                            ,TES.TNOTA_SALFA_45
                            ,TES.TNOTA_SALFA_46
                            ,TES.TNOTA_SALFA_47
                            ,TES.TNOTA_SALFA_48
                            ,TES.TNOTA_SALFA_49
                            ,TES.TNOTA_SALFA_50
                            ,TES.TNOTA_SALFA_51
                            ,TES.TNOTA_SALFA_52
                            ,TES.TNOTA_SALFA_53
                            ,TES.TNOTA_SALFA_54
                            ,TES.TNOTA_SALFA_55
                            ,TES.TNOTA_SALFA_56
                            ,TES.TNOTA_SALFA_57
                            ,TES.TNOTA_SALFA_58
                            ,TES.TNOTA_SALFA_59
                            ,TES.TNOTA_SALFA_60
                            ,TES.TNOTA_SALFA_61
                            ,TES.TNOTA_SALFA_62
                            ,TES.TNOTA_SALFA_63
                            ,TES.TNOTA_SALFA_64
                            ,TES.TNOTA_SALFA_65
                            ,TES.TNOTA_SALFA_66
                            ,TES.TNOTA_SALFA_67
                            ,TES.TNOTA_SALFA_68
                            ,TES.TNOTA_SALFA_69
                            ,TES.TNOTA_SALFA_70
                            ,TES.TNOTA_SALFA_71
                            ,TES.TNOTA_SALFA_72
                            ,TES.TNOTA_SALFA_73
                            ,TES.TNOTA_SALFA_74
                            ,TES.TNOTA_SALFA_75
                            ,TES.TNOTA_SALFA_76
                            ,TES.TNOTA_SALFA_77
                            ,TES.TNOTA_SALFA_78
                            ,TES.TNOTA_SALFA_79
                            ,TES.TNOTA_SNUDE_00
                            ,TES.TNOTA_SNUDE_01
                            ,TES.TNOTA_SNUDE_02
                            ,TES.TNOTA_SNUDE_03
                            ,TES.TNOTA_SNUDE_04
                            ,TES.TNOTA_SNUDE_05
                            ,TES.TNOTA_SNUDE_06
                            ,TES.TNOTA_SNUDE_07
                            ,TES.TNOTA_SNUDE_08
                            ,TES.TNOTA_SNUDE_09
                            ,TES.TNOTA_SNUDE_10
                            ,TES.TNOTA_SNUDE_11
                            ,TES.TNOTA_SNUDE_12
                            ,TES.TNOTA_SNUDE_13
                            ,TES.TNOTA_SNUDE_14
                            ,TES.TNOTA_SNUDE_15
                            ,TES.TNOTA_SNUDE_16
                            ,TES.TNOTA_SNUDE_17
                            ,TES.TNOTA_SNUDE_18
                            ,TES.TNOTA_SNUDE_19
                            ,TES.TNOTA_SDATA_00
                            ,TES.TNOTA_SDATA_01
                            ,TES.TNOTA_SDATA_02
                            ,TES.TNOTA_SDATA_03
                            ,TES.TNOTA_SDATA_04
                            ,TES.TNOTA_SDATA_05
                            ,TES.TNOTA_SDATA_06
                            ,TES.TNOTA_SDATA_07
                            ,TES.TNOTA_SDATA_08
                            ,TES.TNOTA_SDATA_09
                            ,TES.TNOTA_SDATA_10
                            ,TES.TNOTA_SDATA_11
                            ,TES.TNOTA_SDATA_12
                            ,TES.TNOTA_SDATA_13
                            ,TES.TNOTA_SDATA_14
                            ,TES.TNOTA_SDATA_15
                            ,TES.TNOTA_SDATA_16
                            ,TES.TNOTA_SDATA_17
                            ,TES.TNOTA_SDATA_18
                            ,TES.TNOTA_SDATA_19
                            ,TES.CANAG  
                            ,TES.CINDI
                            ,TES.OELEN_DDOCU   
                            ,TES.NPROG_IELEN_D 
                            ,TES.CCAUS_SDOCU   
                            ,TES.YCALE_DDOCU   
                            ,TES.NPROT_DDOCU_D 
                            ,TES.OARTI
                            ,TES.OELEN         
                            ,TES.NPROG_IELEN  
                            ,TES.OELEN_DBMSX
                            ,TES.NPROG_IELEN_B  
                            ,TES.DINIZ_DVALI
                            ,TES.DFINE_DVALI    ";

            // For A_MYTICKTE the tail adds NSTAT_DINOL and BANNU_DINOL and aliases DINIZ_DINOL,
            // DFINE_DINOL, BERRO_DINOL and TERRO_DINOL to DINIZ, DFINE, BERRO and TERRO. For
            // MYTICKTE it aliases DINIZ_DELAB and DFINE_DELAB and takes DINSE_DRECO, BERRO and
            // TERRO. Both result shapes therefore share the names DINIZ, DFINE, BERRO and TERRO,
            // and the same flag is passed to the reader method at the end.
            if (IsDefinitivoOProvvisorio == false)
            {
                txtWhere = @"   ,TES.NSTAT_DINOL
                            ,TES.DINIZ_DINOL  AS DINIZ
                            ,TES.DFINE_DINOL  AS DFINE
                            ,TES.BANNU_DINOL  
                            ,TES.BERRO_DINOL  AS BERRO
                            ,TES.TERRO_DINOL  AS TERRO
                         FROM
                             A_MYTICKTE TES";
            }
            else
            {
                txtWhere = @"   ,TES.DINIZ_DELAB  AS DINIZ
                            ,TES.DFINE_DELAB  AS DFINE
                            ,TES.DINSE_DRECO  
                            ,TES.BERRO
                            ,TES.TERRO
                         FROM
                             MYTICKTE TES";
            }
            // The tail is passed to Login.SQL.Utility.SQLUtility.AccodaSQLStatement, while the
            // later filters use Login.SQLite.Utility.SupportDAL.AccodaSQLStatement. Both receive
            // SQL by reference, and the fragments make up the statement in the order of the calls.
            Login.SQL.Utility.SQLUtility.AccodaSQLStatement(ref SQL, txtWhere);

            // The company filter is always present, and its value is bound below from
            // Ambiente.UtenteCorrente, so this method always lists tickets of the current user's
            // company.
            txtWhere = @"WHERE
                            TES.CSOCI = @csoci";
            Login.SQL.Utility.SQLUtility.AccodaSQLStatement(ref SQL, txtWhere);

            // AreaTicket.Generale adds no area condition. Any other value is converted with
            // GetStringFromCodiceAreaTicket, the function InsertTestataTicket uses when storing
            // the area, and the result is placed between quotes in the SQL.
            if (Area != AreaTicket.Generale)
            {
                txtWhere = @"AND TES.KAREA_DCOMP = '" + TestataTicket.GetStringFromCodiceAreaTicket(Area) + @"'";
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQL, txtWhere);
            }

            // The placeholder is added here and bound below under the identical IsNullOrEmpty
            // test. Changing one condition without the other leaves either a placeholder without a
            // value or a parameter without a placeholder; the same pairing applies to cuser_daper,
            // ccaus_stick, cstat_dtick and ccaus_sdocu.
            if (!string.IsNullOrEmpty(CodiceTipoTicket))
            {
                txtWhere = @"AND TES.CTIPO_DTICK = @ctipo_dtick";
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQL, txtWhere);
            }

            if (IdUnivocoTicket.HasValue)
            {
                // Integer filters are written into the text as digits; for example an
                // IdUnivocoTicket of 17 appends AND TES.OTICK = 17.
                txtWhere = @"AND TES.OTICK = " + IdUnivocoTicket.Value.ToString();
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQL, txtWhere);
            }

            if (!string.IsNullOrEmpty(CodiceUtenteApertura))
            {
                txtWhere = @"AND TES.CUSER_DAPER = @cuser_daper";
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQL, txtWhere);
            }

            if (DataInserimentoInizio.HasValue)
            {
                // Only the day of DataInserimentoInizio counts: the yyyy-MM-dd format drops the
                // time, and 00:00:00 is put in its place, so an argument holding any time of day
                // still includes that whole day.
                txtWhere = string.Format("AND TES.DAGGI_DAPER >= DATETIME('{0} 00:00:00')", DataInserimentoInizio.Value.ToString("yyyy-MM-dd"));
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQL, txtWhere);
            }

            if (DataOraInserimentoFine.HasValue)
            {
                // The upper bound also keeps only the day and appends 23:59:59, so passing the
                // same day as both bounds selects tickets whose DAGGI_DAPER falls on that day.
                txtWhere = string.Format("AND TES.DAGGI_DAPER  <= DATETIME('{0} 23:59:59')", DataOraInserimentoFine.Value.ToString("yyyy-MM-dd"));
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQL, txtWhere);
            }

            // A null PkTicketDefinitivo skips all four key filters. Otherwise each part filters
            // only when it is set: a non-empty Causale, and an Anno, Numero or Progressivo greater
            // than zero. For example, a Causale with Numero 15 and the other two at 0 selects
            // number 15 of that causale for any Anno and Progressivo.
            if (PkTicketDefinitivo != null)
            {
                if (!string.IsNullOrEmpty(PkTicketDefinitivo.Causale))
                {
                    txtWhere = @"AND TES.CCAUS_STICK = @ccaus_stick";
                    Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQL, txtWhere);
                }

                if (PkTicketDefinitivo.Anno > 0)
                {
                    txtWhere = @"AND TES.YCALE = " + PkTicketDefinitivo.Anno.ToString();
                    Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQL, txtWhere);
                }

                if (PkTicketDefinitivo.Numero > 0)
                {
                    txtWhere = @"AND TES.NPROT_DTICK = " + PkTicketDefinitivo.Numero.ToString();
                    Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQL, txtWhere);
                }

                if (PkTicketDefinitivo.Progressivo > 0)
                {
                    txtWhere = @"AND TES.NPROG_DTICK = " + PkTicketDefinitivo.Progressivo.ToString();
                    Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQL, txtWhere);
                }
            }

            if (!string.IsNullOrEmpty(CodiceStatoTicket))
            {
                // Bound below as cstat_dtick under the same IsNullOrEmpty test.
                txtWhere = @"AND TES.CSTAT_DTICK = @cstat_dtick";
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQL, txtWhere);
            }

            if (IsChiuso.HasValue)
            {
                // The nullable bool has three cases: null adds nothing, true keeps rows whose
                // BCHIU_DTICK is 'S', and false keeps rows whose BCHIU_DTICK is 'N'.
                txtWhere = @"AND TES.BCHIU_DTICK = '" + (IsChiuso.Value ? "S" : "N") + "'";
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQL, txtWhere);
            }

            if (IdElaborazioneDocTemporaneo.HasValue)
            {
                // OELEN_DDOCU holds the IdElaborazioneDocTemporaneo that InsertTestataTicket
                // writes, so this keeps tickets that carry that value.
                txtWhere = @"AND TES.OELEN_DDOCU = " + IdElaborazioneDocTemporaneo.Value.ToString();
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQL, txtWhere);
            }

            if (IsDefinitivoOProvvisorio == false && IdTicketProvvisorio.HasValue)
            {
                // The OELEN filter is applied only when querying A_MYTICKTE; when
                // IsDefinitivoOProvvisorio is true, IdTicketProvvisorio has no effect.
                txtWhere = @"AND TES.OELEN = " + IdTicketProvvisorio.Value.ToString();
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQL, txtWhere);
            }


            if (PkDoc != null)
            {
                // Unlike PkTicketDefinitivo, a non-null PkDoc filters on all three parts without
                // checking them, so an AnnoDocumento or NumeroDocumento of 0 matches only rows
                // that store 0. A null CausaleDocumento is bound as an empty string, which matches
                // stored empty strings but not NULL.
                txtWhere = @"AND TES.CCAUS_SDOCU = @ccaus_sdocu";
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQL, txtWhere);

                txtWhere = @"AND TES.YCALE_DDOCU = " + PkDoc.AnnoDocumento.ToString();
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQL, txtWhere);

                txtWhere = @"AND TES.NPROT_DDOCU_D = " + PkDoc.NumeroDocumento.ToString();
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQL, txtWhere);
            }

            if (DataInizioValidita.HasValue)
            {
                // A NULL DINIZ_DVALI passes this filter, so a row with no start of validity is not
                // limited by it; otherwise the start must be at or after midnight of the given
                // day.
                txtWhere = string.Format("AND (TES.DINIZ_DVALI IS NULL OR TES.DINIZ_DVALI >= DATETIME('{0} 00:00:00'))", DataInizioValidita.Value.ToString("yyyy-MM-dd"));
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQL, txtWhere);
            }

            if (DataFineValidita.HasValue)
            {
                // The end works the same way: a NULL DFINE_DVALI passes, otherwise it must be no
                // later than 23:59:59 of the given day.
                txtWhere = string.Format("AND (TES.DFINE_DVALI IS NULL OR TES.DFINE_DVALI  <= DATETIME('{0} 23:59:59'))", DataFineValidita.Value.ToString("yyyy-MM-dd"));
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQL, txtWhere);
            }

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQL, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                // Text is already the default CommandType for an ADO.NET command, so this
                // assignment leaves the behaviour unchanged.
                cmd.CommandType = CommandType.Text;

                // The order of AddParameter calls does not matter for named placeholders; what
                // must match the fragments above are the names and the conditions that guard each
                // call.
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);

                if (!string.IsNullOrEmpty(CodiceTipoTicket))
                {
                    SupportDAL.AddParameter(cmd, "ctipo_dtick", CodiceTipoTicket);
                }

                if (!string.IsNullOrEmpty(CodiceUtenteApertura))
                {
                    SupportDAL.AddParameter(cmd, "cuser_daper", CodiceUtenteApertura);
                }

                if (PkTicketDefinitivo != null && !string.IsNullOrEmpty(PkTicketDefinitivo.Causale))
                {
                    SupportDAL.AddParameter(cmd, "ccaus_stick", PkTicketDefinitivo.Causale);
                }

                if (!string.IsNullOrEmpty(CodiceStatoTicket))
                {
                    SupportDAL.AddParameter(cmd, "cstat_dtick", CodiceStatoTicket);
                }

                if (PkDoc != null)
                {
                    SupportDAL.AddParameter(cmd, "ccaus_sdocu", PkDoc.CausaleDocumento ?? string.Empty);
                }

                // The reader and the IsDefinitivoOProvvisorio flag go to
                // Ticket.GetListaTestateTicketFromReader, which receives result sets whose last
                // columns differ according to that flag as built above. The list it returns
                // replaces the empty list created at the start of the method.
                lTestate = Login.BraneLio.DAL.Common.Ticket.GetListaTestateTicketFromReader(SupportDAL.GetSQLiteDataReader(cmd), IsDefinitivoOProvvisorio);
            }

            return lTestate;
        }

        /// <summary>
        /// GetTestataAllegato
        /// </summary>
        /// <param name="IsDefinitivoOProvvisorio"></param>
        /// <param name="Id"></param>
        /// <returns></returns>
        public TestataAllegato GetTestataAllegato(bool IsDefinitivoOProvvisorio, int? Id, int? idElaborazioneBMS)
        {
            // Checks whether an attachment header exists in MYALLEGA or A_MYALLEGA for the current
            // company with CALLE equal to Id, selecting only the constant 1. It returns null when
            // there is no such row; otherwise it returns a new TestataAllegato holding only Id and
            // the flag, because no column of the row is read.
            TestataAllegato TestataAllegato = null;

            #region SQL

            string view = IsDefinitivoOProvvisorio ? "MYALLEGA" : "A_MYALLEGA";

            string SQL =
                @"SELECT
                       1
                  FROM
                        " + view + @" ANA
                    WHERE
                        ANA.CSOCI = @csoci
                    AND ANA.CALLE = @calle";
            #endregion

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQL, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                // Id is bound as the nullable int itself, without reading Value.
                SupportDAL.AddParameter(cmd, "calle", Id);

                using (SqliteDataReader dr = SupportDAL.GetSQLiteDataReader(cmd))
                {
                    // Only the first row matters: HasRows followed by a single Read, so duplicate
                    // header rows would not change the result.
                    if (dr.HasRows)
                    {
                        dr.Read();

                        TestataAllegato = new TestataAllegato();

                        // Id.Value is reached only after the query has returned a row for the
                        // bound CALLE.
                        TestataAllegato.Id = Id.Value;
                        TestataAllegato.IsDefinitivoOProvvisorio = IsDefinitivoOProvvisorio;
                    }
                }
            }

            return TestataAllegato;
        }

        /// <summary>
        /// InsertAllegato
        /// </summary>
        /// <param name="e"></param>
        public void InsertAllegato(Allegato e)
        {
            #region SQL

            // Writes one attachment row into MYALLEPG or A_MYALLEPG, chosen by
            // e.IsDefinitivoOProvvisorio. CALLE links the row to the header that
            // InsertTestataAllegato writes into the matching MYALLEGA table, and NPROG_DALLE tells
            // apart the rows under one header.
            string table = e.IsDefinitivoOProvvisorio ? "MYALLEPG" : "A_MYALLEPG";

            string SQL =
                @"INSERT INTO 
                                                " + table + @"
                                                (   CSOCI
                                                   ,CALLE
                                                   ,NPROG_DALLE
                                                   ,TALLE
                                                   ,CTIPO_DALLE
                                                   ,CATTR_DALLE
                                                   ,CUSER
                                                   ,DAGGI
                                                   ,BSAVE
                                                   ,TPATH_DFILE
                                                   ,LALLE_DBLOB
                                                   ,TNOME_DFILE
                                                   ,TESTN_DFILE
                                                )
                                                VALUES
                                                (   @csoci
                                                   ,@calle
                                                   ,@nprog_dalle
                                                   ,@talle
                                                   ,@ctipo_dalle
                                                   ,@cattr_dalle
                                                   ,@cuser
                                                   ,@daggi
                                                   ,@bsave
                                                   ,@tpath_dfile
                                                   ,@lalle_dblob
                                                   ,@tnome_dfile
                                                   ,@testn_dfile
                                                ) ";
            #endregion

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQL, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                // The company and CUSER come from the current user rather than from the Allegato,
                // so every attachment is recorded under the user held in Ambiente at the time of
                // the call.
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "calle", e.Id);
                SupportDAL.AddParameter(cmd, "nprog_dalle", e.Progressivo);

                SupportDAL.AddParameter(cmd, "talle", e.Descrizione);
                // A null or empty Tipo or Attributo is stored as "0", and any other value is
                // stored as given; GetListaAllegati then reads "0" back for an attachment saved
                // blank.
                SupportDAL.AddParameter(cmd, "ctipo_dalle", string.IsNullOrEmpty(e.Tipo) ? "0" : e.Tipo);
                SupportDAL.AddParameter(cmd, "cattr_dalle", string.IsNullOrEmpty(e.Attributo) ? "0" : e.Attributo);

                SupportDAL.AddParameter(cmd, "cuser", this.Ambiente.UtenteCorrente.CodiceInterno);
                SupportDAL.AddParameter(cmd, "daggi", DateTime.Now);
                // IsPathOBlob is stored next to both storage forms: TPATH_DFILE takes URLFile and
                // LALLE_DBLOB takes the bytes. Both columns are bound whatever the flag is, so the
                // caller decides which one carries content.
                SupportDAL.AddParameter(cmd, "bsave", e.IsPathOBlob);
                SupportDAL.AddParameter(cmd, "tpath_dfile", e.URLFile);
                SupportDAL.AddParameter(cmd, "lalle_dblob", e.Blob);
                SupportDAL.AddParameter(cmd, "tnome_dfile", e.NomeFile);
                SupportDAL.AddParameter(cmd, "testn_dfile", e.EstensioneFile);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// UpdateAllegato
        /// </summary>
        /// <param name="e"></param>
        public void UpdateAllegato(Allegato e)
        {
            #region SQL

            // Replaces every non-key column of one attachment row, found by company, CALLE (e.Id)
            // and NPROG_DALLE (e.Progressivo); those three cannot be changed through this method.
            // A key with no row updates nothing and raises no error.
            string table = e.IsDefinitivoOProvvisorio ? "MYALLEPG" : "A_MYALLEPG";

            string SQL =
                @"UPDATE " + table + @"
                                            SET
                                                TALLE = @talle
                                               ,CTIPO_DALLE = @ctipo_dalle 
                                               ,CATTR_DALLE = @cattr_dalle 
                                               ,CUSER = @cuser
                                               ,DAGGI = @daggi
                                               ,BSAVE = @bsave
                                               ,TPATH_DFILE = @tpath_dfile
                                               ,LALLE_DBLOB = @lalle_dblob
                                               ,TNOME_DFILE = @tnome_dfile
                                               ,TESTN_DFILE = @testn_dfile
                                            WHERE
                                                CSOCI = @csoci
                                            AND CALLE = @calle
                                            AND NPROG_DALLE = @nprog_dalle";
            #endregion

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQL, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "calle", e.Id);
                SupportDAL.AddParameter(cmd, "nprog_dalle", e.Progressivo);

                SupportDAL.AddParameter(cmd, "talle", e.Descrizione);
                SupportDAL.AddParameter(cmd, "ctipo_dalle", string.IsNullOrEmpty(e.Tipo) ? "0" : e.Tipo);
                SupportDAL.AddParameter(cmd, "cattr_dalle", string.IsNullOrEmpty(e.Attributo) ? "0" : e.Attributo);

                SupportDAL.AddParameter(cmd, "cuser", this.Ambiente.UtenteCorrente.CodiceInterno);
                // CUSER and DAGGI are reset to the current user and the current time on every
                // update, as in the insert.
                SupportDAL.AddParameter(cmd, "daggi", DateTime.Now);
                SupportDAL.AddParameter(cmd, "bsave", e.IsPathOBlob);
                SupportDAL.AddParameter(cmd, "tpath_dfile", e.URLFile);
                SupportDAL.AddParameter(cmd, "lalle_dblob", e.Blob);
                SupportDAL.AddParameter(cmd, "tnome_dfile", e.NomeFile);
                SupportDAL.AddParameter(cmd, "testn_dfile", e.EstensioneFile);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// DeleteAllegato
        /// </summary>
        /// <param name="IsDefinitivoOProvvisorio"></param>
        /// <param name="Id"></param>
        /// <param name="Progressivo"></param>
        public void DeleteAllegato(bool IsDefinitivoOProvvisorio, int Id, int? Progressivo)
        {
            #region SQL

            // With a Progressivo, one attachment row is deleted. With Progressivo null the WHERE
            // keeps only CSOCI and CALLE, so every row under that header goes. The header in
            // MYALLEGA or A_MYALLEGA is not touched; DeleteTestataAllegato removes it.
            string table = IsDefinitivoOProvvisorio ? "MYALLEPG" : "A_MYALLEPG";

            string SQL =
                @"DELETE FROM " + table + @"
                                            WHERE
                                                CSOCI = @csoci
                                            AND CALLE = @calle";
            if (Progressivo.HasValue)
            {
                // Appended only when Progressivo has a value; the nprog_dalle parameter below is
                // bound under the same test.
                Login.SQL.Utility.SQLUtility.AccodaSQLStatement(ref SQL, @"AND NPROG_DALLE = @nprog_dalle");
            }
            #endregion

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQL, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "calle", Id);
                if (Progressivo.HasValue)
                {
                    // The nullable is passed as it is; inside this branch it is known to hold a
                    // value.
                    SupportDAL.AddParameter(cmd, "nprog_dalle", Progressivo);
                }

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// InsertTestataAllegato
        /// </summary>
        /// <param name="testataAllegato"></param>
        public void InsertTestataAllegato(TestataAllegato testataAllegato)
        {
            #region SQL

            // Creates the header row in MYALLEGA or A_MYALLEGA with only company, CALLE, user and
            // time; GetTestataAllegato later tests for exactly this row. The Id comes from the
            // header object, and this class does not compute it.
            string table = testataAllegato.IsDefinitivoOProvvisorio ? "MYALLEGA" : "A_MYALLEGA";

            string SQL =
                @" INSERT INTO 
                                                " + table + @"
                                                (   CSOCI
                                                   ,CALLE
                                                   ,CUSER
                                                   ,DAGGI
                                                )
                                                VALUES
                                                (   @csoci
                                                   ,@calle
                                                   ,@cuser
                                                   ,@daggi
                                                ) ";
            #endregion

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQL, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "calle", testataAllegato.Id);
                SupportDAL.AddParameter(cmd, "cuser", this.Ambiente.UtenteCorrente.CodiceInterno);
                SupportDAL.AddParameter(cmd, "daggi", DateTime.Now);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// DeleteTestataAllegato
        /// </summary>
        /// <param name="IsDefinitivoOProvvisorio"></param>
        /// <param name="Id"></param>
        public void DeleteTestataAllegato(bool IsDefinitivoOProvvisorio, int Id)
        {
            #region SQL

            // Deletes only the header. Rows in MYALLEPG or A_MYALLEPG with the same CALLE stay
            // unless DeleteAllegato is called for that Id with Progressivo null.
            string table = IsDefinitivoOProvvisorio ? "MYALLEGA" : "A_MYALLEGA";

            string SQL =
                @" DELETE FROM
                                                " + table + @"
                                            WHERE
                                                 CSOCI = @csoci
                                             AND CALLE = @calle";
            #endregion

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQL, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "calle", Id);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// GetListaAllegati
        /// </summary>
        /// <param name="IsDefinitivoOProvvisorio"></param>
        /// <param name="Id"></param>
        /// <param name="Progressivo"></param>
        /// <param name="IsEstraiAncheContenutoBLOB"></param>
        /// <returns></returns>
        public List<Allegato> GetListaAllegati(bool IsDefinitivoOProvvisorio, int Id, int? Progressivo, bool IsEstraiAncheContenutoBLOB)
        {
            // Returns the attachment rows of one CALLE for the current company, ordered by
            // NPROG_DALLE and optionally limited to one Progressivo. The LALLE_DBLOB column is
            // selected only when IsEstraiAncheContenutoBLOB is true, so a listing can leave out
            // the file contents.
            List<Allegato> l = new List<Allegato>();

            string view = IsDefinitivoOProvvisorio ? "MYALLEPG" : "A_MYALLEPG";

            string txtWhere = string.Empty;

            string SQL =
                @"SELECT
                        ANA.CALLE
                       ,ANA.NPROG_DALLE
                       ,ANA.TALLE
                       ,ANA.CTIPO_DALLE
                       ,ANA.CATTR_DALLE
                       ,ANA.BSAVE
                       ,ANA.TPATH_DFILE
                       ,ANA.TNOME_DFILE
                       ,ANA.TESTN_DFILE";
            // The blob column goes right after TESTN_DFILE and before FROM; it is the only
            // selected column that depends on the flag.
            if (IsEstraiAncheContenutoBLOB)
            {
                txtWhere = @"       ,ANA.LALLE_DBLOB";
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQL, txtWhere);
            }
            txtWhere = @"FROM
                        " + view + @" ANA
                    WHERE
                        ANA.CSOCI = @csoci
                    AND ANA.CALLE = @calle";
            Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQL, txtWhere);

            if (Progressivo.HasValue)
            {
                // Progressivo is written into the text; a value of 3 appends AND ANA.NPROG_DALLE =
                // 3.
                txtWhere = @"AND ANA.NPROG_DALLE = " + Progressivo.Value.ToString();
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQL, txtWhere);
            }
            // ORDER BY is appended last, after the optional AND, so the clauses stay in a valid
            // order in both branches.
            txtWhere = @"
                  ORDER BY
                        ANA.NPROG_DALLE";
            Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQL, txtWhere);

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQL, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "calle", Id);

                using (SqliteDataReader dr = SupportDAL.GetSQLiteDataReader(cmd))
                {
                    // GetOrdinal runs only when the blob column was selected; without it that name
                    // is not in the result and the lookup would fail. The ordinal is found once
                    // and reused for every row.
                    int ordinalBlob = 0;

                    if (IsEstraiAncheContenutoBLOB)
                    {
                        ordinalBlob = dr.GetOrdinal("LALLE_DBLOB");
                    }

                    while (dr.Read())
                    {
                        Login.BraneLio.Entity.Allegato a = new Login.BraneLio.Entity.Allegato();

                        // The flag is copied onto each attachment rather than read from the row,
                        // so each returned item records which table it came from.
                        a.IsDefinitivoOProvvisorio = IsDefinitivoOProvvisorio;
                        a.Id = Login.SQL.Utility.SQLUtility.GetInt(dr["CALLE"]);
                        a.Progressivo = Login.SQL.Utility.SQLUtility.GetInt(dr["NPROG_DALLE"]);
                        a.Descrizione = Login.SQL.Utility.SQLUtility.GetString(dr["TALLE"], false);
                        a.Tipo = Login.SQL.Utility.SQLUtility.GetString(dr["CTIPO_DALLE"], false);
                        a.Attributo = Login.SQL.Utility.SQLUtility.GetString(dr["CATTR_DALLE"], false);
                        a.IsPathOBlob = Login.SQL.Utility.SQLUtility.GetBoolean(dr["BSAVE"], false, false);
                        a.URLFile = Login.SQL.Utility.SQLUtility.GetString(dr["TPATH_DFILE"], false);
                        a.NomeFile = Login.SQL.Utility.SQLUtility.GetString(dr["TNOME_DFILE"], false);
                        a.EstensioneFile = Login.SQL.Utility.SQLUtility.GetString(dr["TESTN_DFILE"], false);
                        // When blobs are not requested, Blob is not assigned here and keeps the
                        // value given by the Allegato constructor.
                        if (IsEstraiAncheContenutoBLOB)
                        {
                            object val = dr[ordinalBlob];

                            // A SQL NULL arrives as DBNull.Value and becomes a null Blob. Any
                            // other value is cast to byte[], which throws InvalidCastException if
                            // the column holds another type, such as text.
                            if (val == null || val == DBNull.Value)
                            {
                                a.Blob = null;
                            }
                            else
                            {
                                a.Blob = (byte[])val;
                            }
                        }

                        l.Add(a);
                    }
                }
            }

            return l;
        }

        /// <summary>
        /// GetListaGruppi
        /// </summary>
        /// <param name="IsSoloAttivi"></param>
        /// <param name="CodiceCruppo"></param>
        /// <param name="CodiceUtente"></param>
        /// <returns></returns>
        public List<GruppoUtente> GetListaGruppi(bool? IsSoloAttivi, string CodiceCruppo, string CodiceUtente)
        {
            // Lists the current company's groups from MYGRUUTE ordered by CGRUP_DUTEN. The list
            // can be narrowed by BDELE, by one group code, and by a user's membership recorded in
            // MYUTXGRU.
            List<GruppoUtente> lGruppi = new List<GruppoUtente>();

            string SQL;
            string txtWhere = string.Empty;

            SQL = @"SELECT
                        ANA.CGRUP_DUTEN
                       ,ANA.TGRUP_DUTEN
                       ,ANA.BDELE
                    FROM
                        MYGRUUTE ANA
                    WHERE
                        ANA.CSOCI = @csoci";
            Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQL, txtWhere);

            if (IsSoloAttivi.HasValue)
            {
                // The argument has three cases: null adds no filter, true keeps BDELE = 'S' and
                // false keeps BDELE = 'N'. The same BDELE column is read into IsAttivo for each
                // returned group.
                txtWhere = "AND ANA.BDELE = " + (IsSoloAttivi.Value ? "'S'" : "'N'");
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQL, txtWhere);
            }
		        
            if (!string.IsNullOrEmpty(CodiceCruppo))
            {
                // Bound below as cgrup_duten under the same IsNullOrEmpty test.
                txtWhere = "AND ANA.CGRUP_DUTEN = @cgrup_duten";
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQL, txtWhere);
            }

            if (!string.IsNullOrEmpty(CodiceUtente))
            {
                // The EXISTS subquery is split over two fragments. This one opens it and ties UXG
                // to the outer row by CSOCI and CGRUP_DUTEN; the next adds the user condition and
                // the closing parenthesis. A group is kept when at least one MYUTXGRU row links it
                // to CodiceUtente, so a user in no group gets an empty list.
                txtWhere = @"AND EXISTS (SELECT
                                                 1
                                             FROM
                                                 MYUTXGRU UXG
                                             WHERE
                                                UXG.CSOCI = ANA.CSOCI
                                            AND UXG.CGRUP_DUTEN = ANA.CGRUP_DUTEN";
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQL, txtWhere);
                // The closing parenthesis of the EXISTS is inside this fragment, so the two
                // appends must always happen together.
                txtWhere = "AND UXG.CUSER = @cuser)";
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQL, txtWhere);
            }

            // ORDER BY is appended after every optional filter, including the closed EXISTS, which
            // keeps the statement well formed in every combination of arguments.
            txtWhere = @"ORDER BY
                                ANA.CGRUP_DUTEN";
            Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQL, txtWhere);

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQL, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                if (!string.IsNullOrEmpty(CodiceCruppo))
                {
                    SupportDAL.AddParameter(cmd, "cgrup_duten", CodiceCruppo);
                }
                if (!string.IsNullOrEmpty(CodiceUtente))
                {
                    SupportDAL.AddParameter(cmd, "cuser", CodiceUtente);
                }
                using (SqliteDataReader dr = SupportDAL.GetSQLiteDataReader(cmd))
                {
                    while (dr.Read())
                    {
                        // Each row becomes one GruppoUtente, with columns read by name through the
                        // SQLUtility converters.
                        GruppoUtente a = new GruppoUtente();

                        a.Codice = Login.SQL.Utility.SQLUtility.GetString(dr["CGRUP_DUTEN"], false);
                        a.Descrizione = Login.SQL.Utility.SQLUtility.GetString(dr["TGRUP_DUTEN"], false);
                        a.IsAttivo = Login.SQL.Utility.SQLUtility.GetBoolean(dr["BDELE"], false, false);

                        lGruppi.Add(a);
                    }
                }
            }

            return lGruppi;
        }

        /// <summary>
        /// GetListaDocumentiAllegatiXTicket
        /// </summary>
        /// <param name="PkRecord"></param>
        /// <param name="CodiceInternoUtente"></param>
        /// <param name="DataInizioValidita"></param>
        /// <param name="DataFineValidita"></param>
        /// <param name="IsPresentiSuClient"></param>
        /// <returns></returns>
        public List<InfoRidotteDocumentoAllegatoTicket> GetListaDocumentiAllegatiXTicket(Login.BraneLio.Entity.PKEntity PkRecord, string CodiceInternoUtente, DateTime? DataInizioValidita, DateTime? DataFineValidita, bool? IsPresentiSuClient)
        {
            // Lists ANCATALO entries linked to MYTICKTE rows. Starting from MYSGXTAB rows with
            // CTABE_DRIFE = 'MYTICKTE' and BATTI = 'S', it follows IDSTR into MYSTRGET and
            // MYSTRGER, IDCAT into ANCATALO (which also needs BATTI = 'S'), and the four-part
            // ticket key into MYTICKTE. It returns IDCAT, TFIRM_DMD5X and that ticket key.
            List<InfoRidotteDocumentoAllegatoTicket> lInfoRidotte = new List<InfoRidotteDocumentoAllegatoTicket>();

            string SQL;
            string txtWhere = string.Empty;

            SQL = @"SELECT
                            CAT.IDCAT
                           ,CAT.TFIRM_DMD5X                     
                           ,SXT.CCAUS_STICK
                           ,SXT.YCALE
                           ,SXT.NPROT_DTICK
                           ,SXT.NPROG_DTICK
                        FROM 
                            MYSGXTAB SXT
                           ,MYTICKTE TIK
                           ,MYSTRGET STT    
                           ,MYSTRGER STR   
                           ,ANCATALO CAT
                        WHERE
                            SXT.CSOCI = @csoci
                        AND SXT.CTABE_DRIFE = 'MYTICKTE'
                        AND SXT.BATTI = 'S'
                        AND STT.CSOCI = SXT.CSOCI
                        AND STT.IDSTR = SXT.IDSTR
                        AND STR.CSOCI = STT.CSOCI
                        AND STR.IDSTR = STT.IDSTR
                        AND CAT.CSOCI = STR.CSOCI
                        AND CAT.IDCAT = STR.IDCAT
                        AND CAT.BATTI = 'S'
                        AND TIK.CSOCI = SXT.CSOCI
                        AND TIK.CCAUS_STICK = SXT.CCAUS_STICK
                        AND TIK.YCALE = SXT.YCALE
                        AND TIK.NPROT_DTICK = SXT.NPROT_DTICK
                        AND TIK.NPROG_DTICK = SXT.NPROG_DTICK";

            if (PkRecord != null)
            {
                // With a PkRecord, all four parts are filtered, including parts that are zero;
                // GetListaTestateTicket instead skips zero parts. Anno, Numero and Progressivo are
                // written into the text, and Causale is bound, with null becoming an empty string.
                txtWhere = @"AND SXT.CCAUS_STICK = @ccaus_stick";
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQL, txtWhere);

                txtWhere = @"AND SXT.YCALE = " + PkRecord.Anno.ToString();
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQL, txtWhere);

                txtWhere = @"AND SXT.NPROT_DTICK = " + PkRecord.Numero.ToString();
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQL, txtWhere);

                txtWhere = @"AND SXT.NPROG_DTICK = " + PkRecord.Progressivo.ToString();
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQL, txtWhere);
            }
            
            if (!string.IsNullOrEmpty(CodiceInternoUtente))
            {
                // Group visibility: IFNULL maps a NULL CGRUP to '0', so a ticket with a NULL or
                // '0' group is visible to every user. Otherwise CodiceInternoUtente must be in
                // MYUTXGRU for that group. The parenthesised OR spans three fragments, this one,
                // the user condition and the closing parentheses, and all three are always
                // appended together.
                txtWhere = @"AND (   IFNULL(TIK.CGRUP, '0') = '0'
                                          OR EXISTS (SELECT
                                                         1
                                                     FROM
                                                         MYUTXGRU UXG
                                                     WHERE
                                                        UXG.CSOCI = TIK.CSOCI
                                                    AND UXG.CGRUP_DUTEN = TIK.CGRUP";
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQL, txtWhere);
                txtWhere = @"AND UXG.CUSER = @cuser";
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQL, txtWhere);
                txtWhere = @"              )
                                         )";
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQL, txtWhere);
            }

            if (DataInizioValidita.HasValue)
            {
                // A NULL DINIZ_DVALI on the ticket passes; otherwise it must be at or after
                // midnight of the given day.
                txtWhere = string.Format(@"AND (TIK.DINIZ_DVALI IS NULL OR TIK.DINIZ_DVALI >= DATETIME('{0} 00:00:00'))", DataInizioValidita.Value.ToString("yyyy-MM-dd"));
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQL, txtWhere);
            }

            if (DataFineValidita.HasValue)
            {
                // The end bound covers the whole given day, up to 23:59:59.
                txtWhere = string.Format(@"AND (TIK.DFINE_DVALI IS NULL OR TIK.DFINE_DVALI  <= DATETIME('{0} 23:59:59'))", DataFineValidita.Value.ToString("yyyy-MM-dd"));
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQL, txtWhere);
            }

            // Grouping by all six selected columns removes the duplicates the joins can produce,
            // for example when several MYSGXTAB, MYSTRGET or MYSTRGER rows lead to the same IDCAT
            // for the same ticket, so each IDCAT, signature and ticket-key combination appears
            // once. The rows are ordered by ticket key and then by IDCAT.
            txtWhere = @"GROUP BY
                                    CAT.IDCAT
                                   ,CAT.TFIRM_DMD5X                      
                                   ,SXT.CCAUS_STICK
                                   ,SXT.YCALE
                                   ,SXT.NPROT_DTICK
                                   ,SXT.NPROG_DTICK
                                ORDER BY
                                    SXT.CCAUS_STICK
                                   ,SXT.YCALE
                                   ,SXT.NPROT_DTICK
                                   ,SXT.NPROG_DTICK
                                   ,CAT.IDCAT";
            Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQL, txtWhere);

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQL, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                if (PkRecord != null)
                {
                    // Bound only when PkRecord is not null, matching the fragment added above; a
                    // null Causale becomes an empty string.
                    SupportDAL.AddParameter(cmd, "ccaus_stick", PkRecord.Causale ?? string.Empty);
                }
                if (!string.IsNullOrEmpty(CodiceInternoUtente))
                {
                    SupportDAL.AddParameter(cmd, "cuser", CodiceInternoUtente);
                }
                using (SqliteDataReader dr = SupportDAL.GetSQLiteDataReader(cmd))
                {
                    // Ordinals are found once before the loop, and these names must match the
                    // selected columns, none of which is aliased.
                    int idx = dr.GetOrdinal("IDCAT");
                    int idxFirm = dr.GetOrdinal("TFIRM_DMD5X");
                    int idxs = dr.GetOrdinal("CCAUS_STICK");
                    int idxy = dr.GetOrdinal("YCALE");
                    int idxn = dr.GetOrdinal("NPROT_DTICK");
                    int idxp = dr.GetOrdinal("NPROG_DTICK");

                    while (dr.Read())
                    {
                        InfoRidotteDocumentoAllegatoTicket a = new InfoRidotteDocumentoAllegatoTicket();

                        // IDCAT, YCALE, NPROT_DTICK and NPROG_DTICK go through GetInt, and
                        // TFIRM_DMD5X and CCAUS_STICK through GetString.
                        a.IdCatalogo = Login.SQL.Utility.SQLUtility.GetInt(dr[idx]);
                        a.FirmaMD5 = Login.SQL.Utility.SQLUtility.GetString(dr[idxFirm], false);
                        a.Causale = Login.SQL.Utility.SQLUtility.GetString(dr[idxs], false);
                        a.Anno = Login.SQL.Utility.SQLUtility.GetInt(dr[idxy]);
                        a.Numero = Login.SQL.Utility.SQLUtility.GetInt(dr[idxn]);
                        a.Progressivo = Login.SQL.Utility.SQLUtility.GetInt(dr[idxp]);

                        lInfoRidotte.Add(a);
                    }
                }
            }

            return lInfoRidotte;
        }

        /// <summary>
        /// UpdateClienteSuTicketProvvisoriDaTicketDefinitivi
        /// </summary>
        /// <returns></returns>
        public int UpdateClienteSuTicketProvvisoriDaTicketDefinitivi()
        {
            // For A_MYTICKTE rows with NSTAT_DINOL = 99 and an empty or NULL CANAG_SCLIE_G, copies
            // CANAG_SCLIE_G and CINDI_DCLIE_G from the MYTICKTE row of the same company with
            // matching OELEN_DBMSX and NPROG_IELEN_B. The EXISTS clause limits the update to rows
            // for which such a MYTICKTE row has a non-empty CANAG_SCLIE_G.
            int nrRecordAggiornati = 0;

            // Worked case: an A_MYTICKTE row with NSTAT_DINOL 99, CANAG_SCLIE_G empty and
            // OELEN_DBMSX/NPROG_IELEN_B 5/2 takes both values from the MYTICKTE row with 5/2 in
            // the same company. Rows that already have a CANAG_SCLIE_G are left alone, so running
            // the method again does not overwrite them. The whole UPDATE is one SQLite statement
            // and takes effect as a unit.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@"UPDATE
                        A_MYTICKTE
                    SET
                        CANAG_SCLIE_G = (SELECT
                                             TKD.CANAG_SCLIE_G
                                         FROM                      
                                             MYTICKTE TKD
                                         WHERE
                                             TKD.CSOCI = A_MYTICKTE.CSOCI
                                         AND TKD.OELEN_DBMSX = A_MYTICKTE.OELEN_DBMSX
                                         AND TKD.NPROG_IELEN_B = A_MYTICKTE.NPROG_IELEN_B
                                        )
                       ,CINDI_DCLIE_G = (SELECT
                                            TKD.CINDI_DCLIE_G
                                         FROM                      
                                             MYTICKTE TKD
                                         WHERE
                                             TKD.CSOCI = A_MYTICKTE.CSOCI
                                         AND TKD.OELEN_DBMSX = A_MYTICKTE.OELEN_DBMSX
                                         AND TKD.NPROG_IELEN_B = A_MYTICKTE.NPROG_IELEN_B
                                        )                   
                    WHERE    
                        NSTAT_DINOL = 99
                    AND IFNULL(CANAG_SCLIE_G, '') = ''
                    AND EXISTS (SELECT
                                    1
                                FROM
                                    MYTICKTE TKD
                                WHERE
                                    TKD.CSOCI = A_MYTICKTE.CSOCI
                                AND TKD.OELEN_DBMSX = A_MYTICKTE.OELEN_DBMSX
                                AND TKD.NPROG_IELEN_B = A_MYTICKTE.NPROG_IELEN_B
                                AND IFNULL(TKD.CANAG_SCLIE_G, '') != ''
                               );", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                // The statement takes no parameters; all of its values come from the two tables.
                cmd.CommandType = CommandType.Text;

                // ExecuteNonQuery returns the number of A_MYTICKTE rows the UPDATE changed, and
                // the method returns that number; 0 means no row met the conditions.
                nrRecordAggiornati = cmd.ExecuteNonQuery();
            }

            return nrRecordAggiornati;
        }
        #endregion
    }
}
