using System;
using System.Diagnostics;
using Login.SQLite.Utility;
using Mono.Data.Sqlite;
using Login.BraneLio.Interface;

namespace Login.BraneLio.DAL.SQLite
{
    /// <summary>
    /// Holds one environment and the version last known for its database. Every step method reads
    /// CurrentVersionOfDBClient and, when it runs, advances it, so the steps share that state and
    /// their outcome depends on the order in which they are called on the same instance.
    /// </summary>
    public class UpdateDAL
    {
        /// <summary>
        /// Environment handed to LoginDAL when the version is read or stored, and used by the
        /// helpers to reach the SQLite connection string. It is set once in either constructor and
        /// never replaced.
        /// </summary>
        private IAmbiente Ambiente;
        
        /// <summary>
        /// Version the database is taken to be at. Each UpdateTo step compares its target with this
        /// value and, after its work returns without throwing, sets it to the target. The in-memory
        /// value therefore tracks the one saved through LoginDAL.SetVersionDBClient without the
        /// database being read again. Because the setter is public, a caller that changes it
        /// between steps changes which later steps run.
        /// </summary>
        public Version CurrentVersionOfDBClient { get; set; }

        public UpdateDAL(IAmbiente ambiente, Version pCurrentVersionOfDBClient)
        {
            this.Ambiente = ambiente;
            CurrentVersionOfDBClient = pCurrentVersionOfDBClient;
        }

        /// <summary>
        /// Reads the starting version from the database through LoginDAL.GetVersionDBClient. Since
        /// each successful step stores its target before the next one runs, a new instance created
        /// after an interrupted run resumes at the first step whose version was not saved.
        /// </summary>
        public UpdateDAL(IAmbiente ambiente)
        {
            this.Ambiente = ambiente;
            // The version is read only once here. Later steps never read it again and rely on the
            // in-memory value that they advance themselves.
            CurrentVersionOfDBClient = LoginDAL.GetVersionDBClient(ambiente);
        }

        public void UpdateAll()
        {
            UpdateTo_1_1_0_0(new Version("1.1.0.0"));
            UpdateTo_1_2_0_0(new Version("1.2.0.0"));
            UpdateTo_1_3_0_0(new Version("1.3.0.0"));
            UpdateTo_1_4_0_0(new Version("1.4.0.0"));
            UpdateTo_1_5_0_0(new Version("1.5.0.0"));
            UpdateTo_1_6_0_0(new Version("1.6.0.0"));
            UpdateTo_1_7_0_0(new Version("1.7.0.0"));
            UpdateTo_1_8_0_0(new Version("1.8.0.0"));
            UpdateTo_1_11_0_0(new Version("1.11.0.0"));
            UpdateTo_1_12_0_0(new Version("1.12.0.0"));
            UpdateTo_1_13_0_0(new Version("1.13.0.0"));
            UpdateTo_1_14_0_0(new Version("1.14.0.0"));
            UpdateTo_1_15_0_0(new Version("1.15.0.0"));
            UpdateTo_1_16_0_0(new Version("1.16.0.0"));
            UpdateTo_1_17_0_0(new Version("1.17.0.0"));
            UpdateTo_1_18_0_0(new Version("1.18.0.0"));
            UpdateTo_1_19_0_0(new Version("1.19.0.0"));
            UpdateTo_1_20_0_0(new Version("1.20.0.0"));
            UpdateTo_1_21_0_0(new Version("1.21.0.0"));
            UpdateTo_1_22_0_0(new Version("1.22.0.0"));
            UpdateTo_1_23_0_0(new Version("1.23.0.0"));
            UpdateTo_1_24_0_0(new Version("1.24.0.0"));
            UpdateTo_1_25_0_0(new Version("1.25.0.0"));
            UpdateTo_1_26_0_0(new Version("1.26.0.0"));
            UpdateTo_1_27_0_0(new Version("1.27.0.0"));
            UpdateTo_1_28_0_0(new Version("1.28.0.0"));
            UpdateTo_1_29_0_0(new Version("1.29.0.0"));
            UpdateTo_1_30_0_0(new Version("1.30.0.0"));
            UpdateTo_1_31_0_0(new Version("1.31.0.0"));
            UpdateTo_1_32_0_0(new Version("1.32.0.0"));
            UpdateTo_1_33_0_0(new Version("1.33.0.0"));
            UpdateTo_1_34_0_0(new Version("1.34.0.0"));
            UpdateTo_1_35_0_0(new Version("1.35.0.0"));
            UpdateTo_1_36_0_0(new Version("1.36.0.0"));
            UpdateTo_1_37_0_0(new Version("1.37.0.0"));
            UpdateTo_1_38_0_0(new Version("1.38.0.0"));
            UpdateTo_1_39_0_0(new Version("1.39.0.0"));
            UpdateTo_1_40_0_0(new Version("1.40.0.0"));
            UpdateTo_1_41_0_0(new Version("1.41.0.0"));
            UpdateTo_1_42_0_0(new Version("1.42.0.0"));
            UpdateTo_1_43_0_0(new Version("1.43.0.0"));
            UpdateTo_1_44_0_0(new Version("1.44.0.0"));
            UpdateTo_1_45_0_0(new Version("1.45.0.0"));
            UpdateTo_1_46_0_0(new Version("1.46.0.0"));
            UpdateTo_1_47_0_0(new Version("1.47.0.0"));
            UpdateTo_1_48_0_0(new Version("1.48.0.0"));
            UpdateTo_1_49_0_0(new Version("1.49.0.0"));
            UpdateTo_1_50_0_0(new Version("1.50.0.0"));
            UpdateTo_1_51_0_0(new Version("1.51.0.0"));
            UpdateTo_1_52_0_0(new Version("1.52.0.0"));
            UpdateTo_1_53_0_0(new Version("1.53.0.0"));
            UpdateTo_1_54_0_0(new Version("1.54.0.0"));
        }

        public void UpdateTo_1_1_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                AlterTableMyUTENTI(this.Ambiente);
                // The version is stored only after the schema work returns. If that work throws,
                // this call and the assignment below are skipped, the exception leaves UpdateAll,
                // and the next run retries the step from the stored version.
                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                // Advancing the in-memory copy here is what lets the next step decide correctly
                // without reading the database again.
                CurrentVersionOfDBClient = VrRif;

                // Debug.WriteLine is compiled only when the DEBUG symbol is defined, so release
                // builds write nothing on either branch of this method.
                Debug.WriteLine($"In UpdateDatabaseDAL. UpdateTo_1_1_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                // Reached when the held version is at or past the target. The version is logged
                // unchanged and nothing is written to the database.
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_1_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        public void UpdateTo_1_2_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                // With no helper before it, this call cannot be preceded by a schema failure, so
                // only an error inside LoginDAL.SetVersionDBClient keeps this step from
                // completing.
                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_2_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_2_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        public void UpdateTo_1_3_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                CreaA_MYNEWART(this.Ambiente);
                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_3_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_3_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        public void UpdateTo_1_4_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                // If MYARXCAT already exists, its CREATE fails and the catch in CreaMYARXCAT also
                // skips both index statements, leaving the table as it was. The version is saved
                // either way.
                CreaMYARXCAT(this.Ambiente);
                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_4_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_4_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        public void UpdateTo_1_5_0_0(Version VrRif)
        {
        }

        public void UpdateTo_1_6_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_6_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_6_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        public void UpdateTo_1_7_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                CreaA_MYNEWART(this.Ambiente);
                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_7_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_7_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        public void UpdateTo_1_8_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                // The CREATE in CreaM_MYTESDOC is not guarded, so an error there escapes before
                // the version is stored.
                CreaM_MYTESDOC(this.Ambiente);
                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_8_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_8_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        public void UpdateTo_1_11_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                // The helper drops each index before creating it, so running the step again
                // recreates the indexes instead of failing on their existing names.
                CreaIndexBolle(this.Ambiente);
                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_11_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_11_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        public void UpdateTo_1_12_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                // A missing MYARXCAT makes the DROP fail inside the helper, and that failure is
                // discarded, so the version is still stored.
                DropMYARXCAT(this.Ambiente);
                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_12_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_12_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        public void UpdateTo_1_13_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_13_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_13_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        public void UpdateTo_1_14_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                Add_Contratti_E_Promozioni(this.Ambiente);
                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_14_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_14_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        public void UpdateTo_1_15_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                // CreaStruttureLog drops MYLOGEVE and MYLOGSIN and creates them again, so logged
                // rows are lost. It also drops MYMESSAGES without creating it again. Its
                // connection open is not guarded, so an open failure ends the step here.
                CreaStruttureLog(this.Ambiente);

                CreaMYARXCAT(this.Ambiente);
                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_15_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_15_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        public void UpdateTo_1_16_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                CreaM_MYTESDOC(this.Ambiente);
                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_16_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_16_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        public void UpdateTo_1_17_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                // Each of the four columns gets its own ALTER inside the helper, so a column that
                // already exists fails on its own and the remaining ones are still added.
                Add_TagliaEColore(this.Ambiente);

                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_17_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_17_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        public void UpdateTo_1_18_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                Add_RigaRiferimento(this.Ambiente);

                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_18_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_18_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        public void UpdateTo_1_19_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                Add_PercentualeProvvigioneAgente(this.Ambiente);

                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_19_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_19_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        public void UpdateTo_1_20_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                // No drop comes before the CREATE, so an existing MYDCACHE keeps its rows and the
                // failed CREATE is ignored.
                Add_CacheTable(this.Ambiente);

                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_20_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_20_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        public void UpdateTo_1_21_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                AddColumnsInGEFIEXFO(this.Ambiente);

                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_21_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_21_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        public void UpdateTo_1_22_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                AddColumnsInMYLOGSIN(this.Ambiente);

                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_22_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_22_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        public void UpdateTo_1_23_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                // If the new table cannot be created, AggiornaMYDCACHE renames the old one back.
                // In both cases the step goes on to store 1.23.0.0.
                AggiornaMYDCACHE(this.Ambiente);

                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_23_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_23_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }
        
        public void UpdateTo_1_24_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                AggiornaA_MYDEADOC(this.Ambiente);
                AggiornaA_MYTESDOC(this.Ambiente);

                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_24_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_24_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        public void UpdateTo_1_25_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                // If the snapshot cannot be taken, the helper returns early and changes nothing,
                // but the version below is still stored.
                AggiornaA_MYDEADOC2(this.Ambiente);

                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_25_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_25_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        public void UpdateTo_1_26_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                // Both statements in CreaA_MYTICKTE go through EseguiComando, so neither a missing
                // table nor a failed CREATE stops the step from being recorded.
                CreaA_MYTICKTE(this.Ambiente);

                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_26_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_26_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        public void UpdateTo_1_27_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                CreaM_MYTESDOC(this.Ambiente);

                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_27_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_27_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        public void UpdateTo_1_28_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                CreaA_MYTICKTE(this.Ambiente); // Creo di nuovo se esiste e la riapro sarà vuota ma OK

                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_28_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_28_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        public void UpdateTo_1_29_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                // Each helper opens and closes its own connection. A failure to open stops the
                // remaining creates and leaves the stored version below 1.29.0.0.
                CreaA_GENUMANN(this.Ambiente);
                CreaA_GENUMERA(this.Ambiente);
                CreaA_MYARTMAG(this.Ambiente);
                CreaA_MYDISBAS(this.Ambiente);
                CreaA_MYLEGAMI(this.Ambiente);

                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_29_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_29_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        public void UpdateTo_1_30_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                UpdateA_MYTICKTE(this.Ambiente);

                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_30_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_30_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        public void UpdateTo_1_31_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                // Nuove strutture per inserimento sintesi
                CreateA_MYASINTE(this.Ambiente);
                // Each Create helper drops its table before creating it, so the order of these
                // five calls does not affect their result.
                CreateA_MYASINMA(this.Ambiente);
                CreateA_MYASINCL(this.Ambiente);
                CreateA_MYASINOR(this.Ambiente);
                CreateA_MYASCO03(this.Ambiente);

                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_31_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_31_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        public void UpdateTo_1_32_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                CreateA_MYASINTE(this.Ambiente);

                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_32_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_32_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        public void UpdateTo_1_33_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                CreateA_MYASINTE(this.Ambiente);
                CreateA_MYASINMA(this.Ambiente);
                CreateA_MYASINCL(this.Ambiente);
                CreateA_MYASCO03(this.Ambiente);

                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_33_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_33_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        public void UpdateTo_1_34_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                AggiornaA_MYASINTE(this.Ambiente);

                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_34_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_34_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }
        
        public void UpdateTo_1_35_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                AggiornaA_MYASINTE(this.Ambiente);

                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_35_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_35_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        public void UpdateTo_1_36_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                Add_BFORZ_SNETT_A_MYRIGDOC(this.Ambiente);

                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_36_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_36_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        public void UpdateTo_1_37_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_36_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_36_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        public void UpdateTo_1_38_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                Add_BRECO_DATTE_A_MYASCO03(this.Ambiente);

                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_38_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_38_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        public void UpdateTo_1_39_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                Add_BPREZ_SNETT_L_A_MYRIGDOC(this.Ambiente);

                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_39_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_39_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        public void UpdateTo_1_40_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                Create_M_MYINDCLI(this.Ambiente);

                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_40_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_40_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        public void UpdateTo_1_41_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                // An open failure in one of these helpers throws here and skips the remaining
                // tables, so on the next run the step starts over and drops again whatever was
                // already created.
                Create_A_MYINCASS(this.Ambiente);
                Create_A_MYSCXINC(this.Ambiente);
                Create_A_MYDISTIN(this.Ambiente);

                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_41_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_41_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        public void UpdateTo_1_42_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                Add_NBUST_A_MYINCASS(this.Ambiente);

                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_42_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_42_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        // ********** 1.43 ********
        private void UpdateTo_1_43_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                Add_TNOTA_SALFA_XX_A_MYTICKTE(this.Ambiente);

                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_43_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_43_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        // ********** 1.44 ********
        private void UpdateTo_1_44_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                Add_CCANA_DPROV_A_MYTESDOC(this.Ambiente);
                Add_TNOTA_DPAGA_A_MYTESDOC(this.Ambiente);

                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_44_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_44_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        // ********** 1.45 ********
        private void UpdateTo_1_45_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                Update_A_MYSCXINC(this.Ambiente);

                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_45_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_45_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        // ********** 1.46 ********
        private void UpdateTo_1_46_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                Update_A_MYTICKTE(this.Ambiente);

                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_46_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_46_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        // ********** 1.47 ********
        private void UpdateTo_1_47_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                Create_A_OBJ_CLASS_INST(this.Ambiente);
                Create_A_OBJ_CLASS_PROPERTY_INST(this.Ambiente);
                Create_A_OBJ_ATTACHMENT(this.Ambiente);

                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_47_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_47_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        // ********** 1.48 ********
        private void UpdateTo_1_48_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                Alter_A_OBJ_CLASS_INST(this.Ambiente);

                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_48_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_48_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        // ********** 1.49 ********
        private void UpdateTo_1_49_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                Update_A_MYSCXINC_ADD_BACCO(this.Ambiente);

                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_49_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_49_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        // ********** 1.50 ********
        private void UpdateTo_1_50_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                Update_A_OBJ_INST_ADD_TOKEN_ID(this.Ambiente);

                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_50_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_50_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        // ********** 1.51 ********
        private void UpdateTo_1_51_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                Update_A_OBJ_INST_ADD_BLOCK_DSERV(this.Ambiente);

                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_51_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_51_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        // ********** 1.52 ********
        private void UpdateTo_1_52_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                Update_A_MYASINTE_ADD_BFERM_DMACC(this.Ambiente);

                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_52_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_52_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        // ********** 1.53 ********
        private void UpdateTo_1_53_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                Add_ENTITY_ID_To_MYLOGEVE(this.Ambiente);

                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_53_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_53_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        // ********** 1.54 ********
        private void UpdateTo_1_54_0_0(Version VrRif)
        {
            if (CurrentVersionOfDBClient < VrRif)
            {
                AggiornaI_MYASINTE(this.Ambiente);

                LoginDAL.SetVersionDBClient(this.Ambiente, VrRif);

                CurrentVersionOfDBClient = VrRif;

                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_54_0_0 Aggiornata la versione del DataBase a {VrRif}");
            }
            else
            {
                Debug.WriteLine($"In UpdateDatabaseDAL.UpdateTo_1_54_0_0 non necessario aggiornare il database. Versione corrente DB {CurrentVersionOfDBClient}");
            }
        }

        /// <summary>
        /// Adds BFERM_DMACC to A_MYASINTE over a new connection to MYMB_DOC02. A duplicate column
        /// error is swallowed, so running it again changes nothing.
        /// </summary>
        private void Update_A_MYASINTE_ADD_BFERM_DMACC(IAmbiente ambiente)
        {
            // The environment's connection string and the file name MYMB_DOC02.s3db are passed to
            // SQLiteUtility, and the connection is built from the result. The using block disposes
            // the connection even when Open throws.
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                // Open comes before the try, so an open failure skips the finally. The using block
                // still disposes the connection, and the exception reaches the step, which then
                // does not store its version.
                cn.Open();
                try
                {
                    // One command object, created from the open connection, is used for every
                    // statement in this method.
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;

                        // SQLite accepts VARCHAR2(1) as a type name and gives it text affinity.
                        // The length is not enforced, so longer text would be stored as given.
                        EseguiComando(@"ALTER TABLE A_MYASINTE ADD COLUMN BFERM_DMACC VARCHAR2(1);", cmd);

                    }

                }
                finally
                {
                    // Closing in finally also runs when a statement throws outside EseguiComando,
                    // for example while the command is being created.
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Adds BLOCK_DSERV as an INTEGER to A_OBJ_CLASS_INST. SQLite appends the column at the end
        /// of the table, and existing rows read NULL.
        /// </summary>
        private void Update_A_OBJ_INST_ADD_BLOCK_DSERV(IAmbiente ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;

                        EseguiComando(@"ALTER TABLE A_OBJ_CLASS_INST ADD COLUMN BLOCK_DSERV INTEGER;", cmd);

                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Adds TOKEN_ID to A_OBJ_CLASS_INST as a text column. Existing rows read NULL until they
        /// are written.
        /// </summary>
        private void Update_A_OBJ_INST_ADD_TOKEN_ID(IAmbiente ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;

                        EseguiComando(@"ALTER TABLE A_OBJ_CLASS_INST ADD COLUMN TOKEN_ID VARCHAR2(1);", cmd);

                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Adds six columns to A_OBJ_CLASS_INST with one ALTER each, so a column that already
        /// exists fails on its own and the others are still tried.
        /// </summary>
        private void Alter_A_OBJ_CLASS_INST(IAmbiente ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;

                        // SQLite's ALTER TABLE ADD COLUMN adds a single column, so each new column
                        // needs its own statement.
                        EseguiComando(@"ALTER TABLE A_OBJ_CLASS_INST ADD COLUMN NSTAT_DINOL INTEGER;", cmd);

                        // The DATE columns get numeric affinity in SQLite and store whatever value
                        // is inserted; no date format is enforced.
                        EseguiComando(@"ALTER TABLE A_OBJ_CLASS_INST ADD COLUMN DINIZ_DINOL DATE;", cmd);

                        EseguiComando(@"ALTER TABLE A_OBJ_CLASS_INST ADD COLUMN DFINE_DINOL DATE;", cmd);

                        EseguiComando(@"ALTER TABLE A_OBJ_CLASS_INST ADD COLUMN BANNU_DINOL VARCHAR2(1);", cmd);

                        EseguiComando(@"ALTER TABLE A_OBJ_CLASS_INST ADD COLUMN BERRO_DINOL VARCHAR2(1);", cmd);

                        // TERRO_DINOL is declared VARCHAR2(4000), but SQLite stores the text at
                        // whatever length is given.
                        EseguiComando(@"ALTER TABLE A_OBJ_CLASS_INST ADD COLUMN TERRO_DINOL VARCHAR2(4000);", cmd);


                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Replaces A_OBJ_ATTACHMENT with an empty table keyed on four columns. Rows from any
        /// earlier copy are dropped along with it.
        /// </summary>
        private void Create_A_OBJ_ATTACHMENT(IAmbiente ambiente)
        {

            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;

                        // Without IF EXISTS, this DROP fails when the table is missing.
                        // EseguiComando swallows that error, so the CREATE still runs on a
                        // database that never had the table.
                        EseguiComando(@"DROP TABLE A_OBJ_ATTACHMENT", cmd);

                        // INSERTOPERATION and LASTOPERATION default to CURRENT_TIMESTAMP, which
                        // SQLite fills in as UTC text in the form YYYY-MM-DD HH:MM:SS when an
                        // insert leaves them out.
                        sqlcommand = @"CREATE TABLE A_OBJ_ATTACHMENT (
    OBJ_CLASS_INSTANCE_ID VARCHAR (36)  NOT NULL,
    OBJ_CLASS_ID          INT (11)      NOT NULL,
    OBJ_CLASS_PROPERTY_ID INT (11)      NOT NULL,
    OBJ_ATTACHMENT_ID     INT (11)      NOT NULL,
    SHORTDESCRIPTION      VARCHAR (255) DEFAULT NULL,
    TEXTVALUE             TEXT,
    BLOBVALUE             BLOB,
    CUSER                 VARCHAR (40)  NOT NULL,
    INSERTOPERATION       DATE          NOT NULL
                                        DEFAULT (CURRENT_TIMESTAMP),
    LASTOPERATION         DATE          DEFAULT (CURRENT_TIMESTAMP) 
                                        NOT NULL,
    PRIMARY KEY (
        OBJ_CLASS_INSTANCE_ID,
        OBJ_CLASS_ID,
        OBJ_CLASS_PROPERTY_ID,
        OBJ_ATTACHMENT_ID
    )
);";
                        EseguiComando(sqlcommand, cmd);
                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Replaces A_OBJ_CLASS_PROPERTY_INST, keyed on instance, property and class, and adds two
        /// secondary indexes.
        /// </summary>
        private void Create_A_OBJ_CLASS_PROPERTY_INST(IAmbiente ambiente)
        {

            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;

                        // Dropping the table also removes its indexes, so the two index names used
                        // below are free after the drop.
                        EseguiComando(@"DROP TABLE A_OBJ_CLASS_PROPERTY_INST", cmd);

                        // The primary key order is instance, then property, then class. A lookup
                        // by instance alone can use the key, but a lookup by property alone
                        // cannot, which is what the next index covers.
                        sqlcommand = @"CREATE TABLE A_OBJ_CLASS_PROPERTY_INST (
    OBJ_CLASS_INSTANCE_ID       VARCHAR2 (36)   NOT NULL,
    OBJ_CLASS_ID                INTEGER         NOT NULL,
    OBJ_CLASS_PROPERTY_ID       INTEGER         NOT NULL,
    CUSER                       VARCHAR (40)    NOT NULL
                                                DEFAULT 0,
    INSERTOPERATION             DATE            NOT NULL
                                                DEFAULT CURRENT_TIMESTAMP,
    LASTOPERATION               DATE            NOT NULL
                                                DEFAULT CURRENT_TIMESTAMP,
    BLOBVALUE                   BLOB,
    DATEVALUE                   DATE            DEFAULT NULL,
    DECIMALVALUE                REAL            DEFAULT NULL,
    INTEGERVALUE                INTEGER         DEFAULT NULL,
    STRINGVALUE                 VARCHAR2 (4000) DEFAULT NULL,
    TEXTVALUE                   TEXT,
    OBJ_CLASS_INSTANCE_ID_VALUE VARCHAR2 (36)   DEFAULT NULL,
    EXTERNALCLASSVALUE          TEXT,
    PRIMARY KEY (
        OBJ_CLASS_INSTANCE_ID,
        OBJ_CLASS_PROPERTY_ID,
        OBJ_CLASS_ID
    )
);";
                        // If this CREATE fails, both index statements that follow also fail
                        // quietly, because their table does not exist.
                        EseguiComando(sqlcommand, cmd);

                        // Indexes OBJ_CLASS_PROPERTY_ID on its own. That column is second in the
                        // primary key, so the key cannot serve lookups on it alone.
                        sqlcommand = @"CREATE INDEX OBJ_CLASS_PROPERTY_INSTANCE_FK02_IDX ON A_OBJ_CLASS_PROPERTY_INST (
    OBJ_CLASS_PROPERTY_ID
);
";
                        EseguiComando(sqlcommand, cmd);
                        // Second index, on OBJ_CLASS_INSTANCE_ID. Like the first, it goes through
                        // EseguiComando, so an error here leaves the table in place without this
                        // index.
                        sqlcommand = @"CREATE INDEX OBJ_CLASS_PROPERTY_INSTANCE_UD01 ON A_OBJ_CLASS_PROPERTY_INST (
    OBJ_CLASS_INSTANCE_ID
);";
                        EseguiComando(sqlcommand, cmd);
                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Replaces A_OBJ_CLASS_INST with an empty table keyed on a text ID of up to 36 characters,
        /// and indexes OBJ_CLASS_ID.
        /// </summary>
        private void Create_A_OBJ_CLASS_INST(IAmbiente ambiente)
        {

            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;

                        // Removes the earlier table along with its rows and the index
                        // OBJ_CLASS_INSTANCE_FK01_IDX, so that name can be used again below.
                        EseguiComando(@"DROP TABLE A_OBJ_CLASS_INST", cmd);

                        // ISACTIVE is declared BOOLEAN with default 1. SQLite has no boolean
                        // storage class and stores the value as the integer 1.
                        sqlcommand = @"CREATE TABLE A_OBJ_CLASS_INST (
                                                                ID              VARCHAR (36) NOT NULL,
                                                                OBJ_CLASS_ID    INT          NOT NULL,
                                                                CUSER           VARCHAR (40) NOT NULL
                                                                                             DEFAULT 0,
                                                                INSERTOPERATION DATE         NOT NULL
                                                                                             DEFAULT CURRENT_TIMESTAMP,
                                                                LASTOPERATION   DATE         NOT NULL
                                                                                             DEFAULT CURRENT_TIMESTAMP,
                                                                ISACTIVE        BOOLEAN      NOT NULL
                                                                                             DEFAULT 1,
                                                                PRIMARY KEY (
                                                                    ID
                                                                )
                                                            );";

                        EseguiComando(sqlcommand, cmd);

                        sqlcommand = @"CREATE INDEX OBJ_CLASS_INSTANCE_FK01_IDX ON A_OBJ_CLASS_INST (
                                                                 OBJ_CLASS_ID
                                                             );";
                        EseguiComando(sqlcommand, cmd);
                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }
        
        /// <summary>
        /// Adds CANAG_SCLIE_G and CINDI_DCLIE_G to A_MYTICKTE. The two ALTER statements are sent as
        /// a single command text.
        /// </summary>
        private void Update_A_MYTICKTE(IAmbiente ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;

                        // Both statements share one EseguiComando call, so their outcome comes
                        // back as a single flag, which this method ignores.
                        sqlcommand = @"ALTER TABLE A_MYTICKTE ADD COLUMN CANAG_SCLIE_G VARCHAR2 (40);
                                                             ALTER TABLE A_MYTICKTE ADD COLUMN CINDI_DCLIE_G VARCHAR2 (40);";
                        EseguiComando(sqlcommand, cmd);


                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Adds three INTEGER columns to A_MYSCXINC, one statement each, so an existing column does
        /// not stop the other two.
        /// </summary>
        private void Update_A_MYSCXINC(IAmbiente ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;

                        // This variable is reassigned before each call, and EseguiComando copies
                        // it into the shared command's CommandText every time.
                        sqlcommand = @"ALTER TABLE A_MYSCXINC ADD COLUMN YPART_DRIFE INTEGER";
                        EseguiComando(sqlcommand, cmd);

                        sqlcommand = @"ALTER TABLE A_MYSCXINC ADD COLUMN NPART_DRIFE INTEGER";
                        EseguiComando(sqlcommand, cmd);

                        sqlcommand = @"ALTER TABLE A_MYSCXINC ADD COLUMN NPROG_DCOCG INTEGER";
                        EseguiComando(sqlcommand, cmd);
                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Adds BACCO to A_MYSCXINC as a text column. Existing rows read NULL.
        /// </summary>
        private void Update_A_MYSCXINC_ADD_BACCO(IAmbiente ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;

                        sqlcommand = @"ALTER TABLE A_MYSCXINC ADD COLUMN BACCO VARCHAR2 (1)";
                        EseguiComando(sqlcommand, cmd);
                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Replaces A_MYDISTIN with an empty table keyed on CSOCI and ODIST.
        /// </summary>
        private void Create_A_MYDISTIN(IAmbiente ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;

                        // A missing table makes this DROP fail. The failure is swallowed, so the
                        // CREATE below still runs.
                        sqlcommand = @"DROP TABLE A_MYDISTIN";
                        EseguiComando(sqlcommand, cmd);

                        sqlcommand = @"CREATE TABLE A_MYDISTIN (
                                                                  CSOCI       VARCHAR2 (4)    NOT NULL,
                                                                  ODIST       INTEGER         NOT NULL,
                                                                  DINSE_DDIST DATE,
                                                                  TNOTA_DDIST VARCHAR2 (255),
                                                                  CUSER       VARCHAR2 (40),
                                                                  DAGGI       DATE,
                                                                  BSPED       VARCHAR2 (1),
                                                                  NSTAT_DINOL INTEGER,
                                                                  DINIZ_DINOL DATE,
                                                                  DFINE_DINOL DATE,
                                                                  BANNU_DINOL VARCHAR2 (1),
                                                                  BERRO_DINOL VARCHAR2 (1),
                                                                  TERRO_DINOL VARCHAR2 (4000),
                                                                  ODIST_SDEFI INTEGER,
                                                                  CANAG_SCLIE VARCHAR2 (40),
                                                                  OELEN_DBMSX INTEGER,
                                                                  NBUST       INTEGER,
                                                                  PRIMARY KEY (
                                                                      CSOCI,
                                                                      ODIST
                                                                  )
                                                              );";
                        EseguiComando(sqlcommand, cmd);
                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }
        
        /// <summary>
        /// Replaces A_MYSCXINC, keyed on CSOCI, OINCA and NPROG_DINCA. CSOCI and OINCA are also the
        /// whole key of A_MYINCASS.
        /// </summary>
        private void Create_A_MYSCXINC(IAmbiente ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;

                        // Any rows in the old A_MYSCXINC are lost with this drop.
                        sqlcommand = @"DROP TABLE A_MYSCXINC";
                        EseguiComando(sqlcommand, cmd);

                        sqlcommand = @"CREATE TABLE A_MYSCXINC (
                                                           CSOCI       VARCHAR2 (4)  NOT NULL,
                                                           OINCA       INTEGER       NOT NULL,
                                                           NPROG_DINCA INTEGER       NOT NULL,
                                                           OSCAD       INTEGER       NOT NULL,
                                                           YPART_DCOCG INTEGER       NOT NULL,
                                                           NPART_DCOCG INTEGER       NOT NULL,
                                                           NPART_SSUFF VARCHAR2 (24),
                                                           DSCAD_ISCAD DATE,
                                                           DREGI_DSCXI DATE,
                                                           AMOCG       REAL,
                                                           CUSER       VARCHAR2 (40),
                                                           DAGGI       DATE,
                                                           PRIMARY KEY (
                                                               CSOCI,
                                                               OINCA,
                                                               NPROG_DINCA
                                                           )
                                                       );";
                        EseguiComando(sqlcommand, cmd);




                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Replaces A_MYINCASS and adds the index a_MYINCASS_UD01 on CSOCI and CANAG_SCLIE.
        /// </summary>
        private void Create_A_MYINCASS(IAmbiente ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;

                        // Dropping the table also removes any earlier a_MYINCASS_UD01, so the
                        // index can be created again below.
                        sqlcommand = @"DROP TABLE A_MYINCASS";
                        EseguiComando(sqlcommand, cmd);

                        // CANAG_SCLIE and CMPAG are NOT NULL with no default, so every insert into
                        // A_MYINCASS has to supply them.
                        sqlcommand = @"CREATE TABLE A_MYINCASS (
                                                           CSOCI       VARCHAR2 (4)    NOT NULL,
                                                           OINCA       INTEGER         NOT NULL,
                                                           CANAG_SCLIE VARCHAR2 (40)   NOT NULL,
                                                           DINSE_DINCA DATE,
                                                           TNOTA_DINCA VARCHAR2 (255),
                                                           CMPAG       VARCHAR2 (24)   NOT NULL,
                                                           ODIST       INTEGER,
                                                           CALLE       INTEGER,
                                                           CUSER       VARCHAR2 (40),
                                                           DAGGI       DATE,
                                                           BSPED       VARCHAR2 (1),
                                                           NSTAT_DINOL INTEGER,
                                                           DINIZ_DINOL DATE,
                                                           DFINE_DINOL DATE,
                                                           BANNU_DINOL VARCHAR2 (1),
                                                           BERRO_DINOL VARCHAR2 (1),
                                                           TERRO_DINOL VARCHAR2 (4000),
                                                           OINCA_SDEFI INTEGER,
                                                           OELEN_DBMSX INTEGER,
                                                           CTIPO_DINCA VARCHAR (8),
                                                           PRIMARY KEY (
                                                               CSOCI,
                                                               OINCA
                                                           )
                                                       );";
                        EseguiComando(sqlcommand, cmd);

                        // The index leads with CSOCI and then CANAG_SCLIE, so lookups that filter
                        // on both columns, or on CSOCI alone, can use it.
                        sqlcommand = @"CREATE INDEX a_MYINCASS_UD01 ON A_MYINCASS (
                                                                 CSOCI,
                                                                 CANAG_SCLIE
                                                             );";
                        EseguiComando(sqlcommand, cmd);


                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Runs one command text on the given command and reports failure instead of throwing. It
        /// returns true when ExecuteNonQuery raised any exception and false when it completed.
        /// Callers read true as 'this statement did not apply': AggiornaMYDCACHE, UpdateA_MYTICKTE
        /// and AggiornaI_MYASINTE use it to pick between renaming back and copying rows, and
        /// AggiornaA_MYDEADOC2 uses it to return early.
        /// </summary>
        internal static bool EseguiComando(string TextCommand, SqliteCommand cmd)
        {
            // Starts as false, so a statement that runs without error returns false.
            bool uscitaForzata = false;
            try
            {
                // This overwrites CommandText on the shared command, so each call replaces
                // whatever ran before. The command's parameters and CommandType are left as they
                // are.
                cmd.CommandText = TextCommand; cmd.ExecuteNonQuery();
            }
            catch (Exception)
            {
                // Every exception type is caught and none is logged, whether it comes from a
                // missing table, an existing table or column, a syntax error or a closed
                // connection.
                uscitaForzata = true;
            }
            return uscitaForzata;
        }

        /// <summary>
        /// Adds BSUVI_DUSER, defaulting to 'N', to MYUTENTI. It uses the connection returned by
        /// SQLiteSingleConnection for the environment's connection string, not a per-file
        /// connection like the other helpers. Every failure, including building the command, is
        /// swallowed by the empty catch.
        /// </summary>
        public static void AlterTableMyUTENTI(IAmbiente Ambiente)
        {
            try
            {
                // This using disposes only the command. The connection obtained from
                // SQLiteSingleConnection is neither opened nor closed here.
                using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand("alter table MYUTENTI ADD COLUMN BSUVI_DUSER  VARCHAR2(1) DEFAULT 'N'", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    // Existing MYUTENTI rows read 'N' in the new column, because SQLite applies an
                    // ADD COLUMN default to rows already in the table.
                    cmd.ExecuteNonQuery();
                }
            }
            catch
            { 
            }
        }

        /// <summary>
        /// Drops and recreates A_MYNEWART in MYMB_DOC02 with a four-column key. The drop's failure
        /// is ignored, but the CREATE is not guarded, so any error there reaches the calling step.
        /// </summary>
        public static void CreaA_MYNEWART(IAmbiente Ambiente)
        {
           

            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                // There is no try/finally here. The using blocks alone dispose the command and the
                // connection when the method ends or throws.
                cn.Open();

                using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                {
                    cmd.CommandType = System.Data.CommandType.Text;

                
                    // Assigning CommandText directly instead of calling EseguiComando means each
                    // statement's error handling is written out here.
                    cmd.CommandText = "DROP TABLE A_MYNEWART";
                    try
                    {
                        // The DROP fails when A_MYNEWART does not exist yet, and that is the only
                        // statement whose failure is discarded in this method.
                        cmd.ExecuteNonQuery();
                    }
                    catch
                    { 
                    }

                    // Crezione della tabella A_MYNEWART
                    cmd.CommandText = @"CREATE TABLE [A_MYNEWART] (
                                [CSOCI] VARCHAR2(4)  NOT NULL,
                                [OELEN] INTEGER  NOT NULL,
                                [NPROG_IELEN] INTEGER  NOT NULL,
                                [NRIGA_DDOCU] INTEGER  NOT NULL,
                                [CARTI_SESTE_A] VARCHAR2(24)  NULL,
                                [TARTI_SESTE_A] VARCHAR2(50)  NULL,
                                [CPREC_DARTI_A] VARCHAR2(24)  NULL,
                                [CANAG_SFORN_A] VARCHAR2(24)  NULL,
                                [TRASO_SFORN_A] VARCHAR2(50)  NULL,
                                [CUNMI_DMAGA_A] VARCHAR2(4)  NULL,
                                [APREZ_SACQU_A] REAL  NULL,
                                [APREZ_SVEND_A] REAL  NULL,
                                [CCATE_SSCAC_A] VARCHAR2(24)  NULL,
                                [CUSER] VARCHAR2(40)  NULL,
                                [DAGGI] DATE  NULL,
                                [QARTI_NIMB1] REAL  NULL,
                                PRIMARY KEY ([CSOCI],[OELEN],[NPROG_IELEN],[NRIGA_DDOCU])
                                )";

                    // Throws if A_MYNEWART still exists, for example when the DROP above failed
                    // for a reason other than the table being missing.
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Creates MYARXCAT with an autoincrement ID and two indexes. The whole sequence sits in
        /// one try with an empty catch, so the first failing statement ends the method silently and
        /// the statements after it are skipped.
        /// </summary>
        public static void CreaMYARXCAT(IAmbiente Ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                try
                {
                    // Open is inside the try here, so even a failed open is swallowed, and the
                    // calling step still stores its version.
                    cn.Open();

                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                        // Crezione della tabella MYARXCAT
                        cmd.CommandText = @"CREATE TABLE [MYARXCAT] (
                                            [ID]  INTEGER  NOT NULL PRIMARY KEY AUTOINCREMENT,
                                            [CARTI] VARCHAR2(24) NOT NULL,
                                            [TARTI] VARCHAR2(50),
                                            [KDOCU] VARCHAR2(1000) NOT NULL,
                                            [IDPAG] INTEGER,
                                            [QPOSI_DXXXX_I] FLOAT,
                                            [QPOSI_DYYYY_I] FLOAT,
                                            [QPOSI_DXXXX_F] FLOAT,
                                            [QPOSI_DYYYY_F] FLOAT,
                                            [TLINK] VARCHAR2(4000),
                                            [DAGGI] DATE
                                            )";
                        cmd.ExecuteNonQuery();

                        // Runs only if the CREATE TABLE above succeeded, since a failure there
                        // jumps straight to the catch.
                        cmd.CommandText = @"CREATE INDEX [MYARXCAT_UD01] ON [MYARXCAT]([CARTI]  ASC)";
                        cmd.ExecuteNonQuery();

                        // KDOCU is declared with up to 1000 characters. SQLite does not enforce
                        // that length, and it can index the column whatever length the stored
                        // values have.
                        cmd.CommandText = @"CREATE INDEX [MYARXCAT_UD02] ON [MYARXCAT]([KDOCU]  ASC)";
                        cmd.ExecuteNonQuery();
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Resets the log tables in MYMB_LOG01. MYMESSAGES is dropped, and MYLOGEVE and MYLOGSIN
        /// are dropped and created again, empty.
        /// </summary>
        public static void CreaStruttureLog(IAmbiente Ambiente)
        {


            using (SqliteConnection cnLUM = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, @"MYMB_LOG01.s3db")))
            {
                // Open is not guarded. A failure throws out of the method before the Close and
                // Dispose at the end, and the using block disposes cnLUM on the way out.
                cnLUM.Open();
                using (SqliteCommand cmdLUM = SQLiteUtility.SQLiteCommand(cnLUM))
                {
                    cmdLUM.CommandType = System.Data.CommandType.Text;

                

                    string sqlcommand;

                    sqlcommand = @"DROP TABLE MYMESSAGES";
                    // MYMESSAGES is only dropped here; no statement in this method creates it
                    // again.
                    EseguiComando(sqlcommand, cmdLUM);

                    sqlcommand = @"DROP TABLE MYLOGEVE";
                    EseguiComando(sqlcommand, cmdLUM);

                    // OEVEN is INTEGER PRIMARY KEY AUTOINCREMENT, so it is an alias for the rowid
                    // and numbers events in insert order without reusing numbers.
                    sqlcommand = @"CREATE TABLE [MYLOGEVE] (
                                    [OEVEN] INTEGER  PRIMARY KEY AUTOINCREMENT NOT NULL,
                                    [CEVEN] VARCHAR(8)  NOT NULL,
                                    [SEVERITY] INTEGER  NOT NULL,
                                    [CONTEXT] VARCHAR(4000)  NULL,
                                    [MESSAGE] VARCHAR(32000)  NULL,
                                    [DEVEN] DATETIME  NULL,
                                    [CAGSE] VARCHAR2(8)  NULL,
                                    [RUSER] VARCHAR2(50)  NULL,
                                    [CINDI_DTCIP] VARCHAR2(24)  NULL,
                                    [KUDID] VARCHAR2(100)  NULL
                                    )";
                    // Because the DROP before it removed the table, this CREATE normally succeeds.
                    // If the DROP failed for another reason, this CREATE fails quietly and the old
                    // table stays.
                    EseguiComando(sqlcommand, cmdLUM);


                    sqlcommand = @"DROP TABLE MYLOGSIN";
                    EseguiComando(sqlcommand, cmdLUM);

                    sqlcommand = @"CREATE TABLE [MYLOGSIN] (
                                    [OEVEN] INTEGER  PRIMARY KEY AUTOINCREMENT NOT NULL,
                                    [CEVEN] VARCHAR2(8)  NOT NULL,
                                    [TEVEN] VARCHAR2(4000)  NULL,
                                    [DINIZ_DEVEN] DATE  NOT NULL,
                                    [DFINE_DEVEN] DATE  NULL,
                                    [BERRO] VARCHAR2(1)  NOT NULL,
                                    [TERRO] VARCHAR2(4000)  NULL,
                                    [CSOCI] VARCHAR2(4)  NULL,
                                    [RUSER] VARCHAR2(50)  NULL,
                                    [CAGSE] VARCHAR2(8)  NULL,
                                    [CINDI_DTCIP] VARCHAR2(24)  NULL,
                                    [KUDID] VARCHAR2(100)  NULL
                                    )";
                    EseguiComando(sqlcommand, cmdLUM);
                }
                // Reached only when no exception left the command block. If one did, the
                // surrounding using block still disposes cnLUM.
                cnLUM.Close();
                cnLUM.Dispose();
            }
        }

        /// <summary>
        /// Drops and recreates M_MYTESDOC with three columns and no key, leaving it empty. The
        /// CREATE is not guarded and throws on error.
        /// </summary>
        public static void CreaM_MYTESDOC(IAmbiente Ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();

                using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                {
                    cmd.CommandType = System.Data.CommandType.Text;

                
                    // The DROP is guarded by its own try, so a missing table does not stop the
                    // CREATE.
                    cmd.CommandText = "DROP TABLE M_MYTESDOC";
                    try
                    {
                        cmd.ExecuteNonQuery();
                    }
                    catch
                    { 
                    }

                    // Crezione della tabella M_MYTESDOC
                    cmd.CommandText = @"CREATE TABLE [M_MYTESDOC]
                                          (
                                           CCAUS_SDOCU VARCHAR2(8),
                                           YCALE INTEGER,
                                           NPROT_DDOCU INTEGER
                                          )";

                    // No primary key is declared, so duplicate rows with the same CCAUS_SDOCU,
                    // YCALE and NPROT_DDOCU are accepted.
                    cmd.ExecuteNonQuery();

                }
                cn.Close();
                cn.Dispose();
            }
        }

        /// <summary>
        /// Rebuilds MYORCLRI_UD01 and MYORCLTE_UD01 in MYMB_DOC01 with fixed column lists. Dropping
        /// first lets the CREATEs succeed when the indexes already exist. If MYORCLRI or MYORCLTE
        /// is missing, the matching CREATE fails quietly.
        /// </summary>
        public static void CreaIndexBolle(IAmbiente Ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC01.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;

                        // CREATE INDEX without IF NOT EXISTS fails on a name already in use, so
                        // the old index has to be dropped before the new definition can take its
                        // place.
                        sqlcommand = @"DROP INDEX MYORCLRI_UD01";
                        EseguiComando(sqlcommand, cmd);

                        sqlcommand = @"DROP INDEX MYORCLTE_UD01";
                        EseguiComando(sqlcommand, cmd);

                        // Seven-column index led by CSOCI, CCAUS_SDOCU, YCALE and NPROT_DDOCU. A
                        // query can use it only for a leading run of these columns in this order,
                        // for example CSOCI and CCAUS_SDOCU, but not YCALE alone.
                        sqlcommand = @"CREATE INDEX [MYORCLRI_UD01] ON [MYORCLRI](
                                                    [CSOCI]  ASC,
                                                    [CCAUS_SDOCU]  ASC,
                                                    [YCALE]  ASC,
                                                    [NPROT_DDOCU]  ASC,
                                                    [OARTI]  ASC,
                                                    [QPREL_NOSPE]  ASC,
                                                    [QRESI_DAPRE]  ASC
                                                    )";
                        EseguiComando(sqlcommand, cmd);

                        // Led by CSOCI and then CANAG_SCLIE, so queries filtering on both, with or
                        // without DREGI_DDOCU, can use it.
                        sqlcommand = @"CREATE INDEX [MYORCLTE_UD01] ON [MYORCLTE](
                                                [CSOCI]  ASC,
                                                [CANAG_SCLIE]  ASC,
                                                [DREGI_DDOCU]  ASC,
                                                [CTIPO_DDOCU]  ASC
                                                )";
                        EseguiComando(sqlcommand, cmd);
                    }
                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Drops MYARXCAT together with its indexes and rows. A missing table raises an error that
        /// the empty catch discards, but a failed Open is not caught.
        /// </summary>
        public static void DropMYARXCAT(IAmbiente Ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();

                using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                {
                    cmd.CommandType = System.Data.CommandType.Text;

                
                    cmd.CommandText = "DROP TABLE MYARXCAT";
                    try
                    {
                        // Nothing is dropped from sqlite_sequence here, so if the table is created
                        // again with AUTOINCREMENT, SQLite may go on numbering from where it
                        // stopped.
                        cmd.ExecuteNonQuery();
                    }
                    catch
                    { 
                    }

                }
            }
        }

        /// <summary>
        /// Adds CCONT_SCOMM to A_MYTESDOC, and CPROM and NRIGA_DPROM to A_MYRIGDOC, in MYMB_DOC02.
        /// </summary>
        public static void Add_Contratti_E_Promozioni(IAmbiente Ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;

                        // The first ALTER targets A_MYTESDOC and the other two target A_MYRIGDOC.
                        // A missing table makes only its own statements fail.
                        sqlcommand = @"ALTER TABLE A_MYTESDOC ADD COLUMN CCONT_SCOMM VARCHAR2(24)";
                        EseguiComando(sqlcommand, cmd);


                        sqlcommand = @"ALTER TABLE A_MYRIGDOC ADD COLUMN CPROM VARCHAR2(24)";
                        EseguiComando(sqlcommand, cmd);

                        sqlcommand = @"ALTER TABLE A_MYRIGDOC ADD COLUMN NRIGA_DPROM INTEGER";
                        EseguiComando(sqlcommand, cmd);

                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Adds CCOLO, CTAGL, CFOND and CFORM as VARCHAR2(8) to A_MYRIGDOC, one statement each.
        /// </summary>
        public static void Add_TagliaEColore(IAmbiente Ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;

                        sqlcommand = @"ALTER TABLE A_MYRIGDOC ADD COLUMN CCOLO VARCHAR2(8)";
                        EseguiComando(sqlcommand, cmd);


                        sqlcommand = @"ALTER TABLE A_MYRIGDOC ADD COLUMN CTAGL VARCHAR2(8)";
                        EseguiComando(sqlcommand, cmd);

                        sqlcommand = @"ALTER TABLE A_MYRIGDOC ADD COLUMN CFOND VARCHAR2(8)";
                        EseguiComando(sqlcommand, cmd);

                        sqlcommand = @"ALTER TABLE A_MYRIGDOC ADD COLUMN CFORM VARCHAR2(8)";
                        EseguiComando(sqlcommand, cmd);

                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Adds NRIGA_DDOCU_R to A_MYRIGDOC. A duplicate column is ignored.
        /// </summary>
        public static void Add_RigaRiferimento(IAmbiente Ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;

                        sqlcommand = @"ALTER TABLE A_MYRIGDOC ADD COLUMN NRIGA_DDOCU_R INTEGER";
                        EseguiComando(sqlcommand, cmd);
                    }
                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Adds the REAL column PPROV_SAGEN to A_MYRIGDOC. Existing rows read NULL.
        /// </summary>
        public static void Add_PercentualeProvvigioneAgente(IAmbiente Ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;

                        sqlcommand = @"ALTER TABLE A_MYRIGDOC ADD COLUMN PPROV_SAGEN REAL";
                        EseguiComando(sqlcommand, cmd);
                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Creates MYDCACHE in MYMB_DOC02. With no DROP before it, an existing table and its rows
        /// stay as they are.
        /// </summary>
        public static void Add_CacheTable(IAmbiente Ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;

                        // MYDCACHE is keyed on CSOCI and CKEYZ here. AggiornaMYDCACHE later adds
                        // CTIPO_DKEYZ to that key.
                        sqlcommand = @"CREATE TABLE [MYDCACHE] (
                                                        [CSOCI] VARCHAR2(4)  NOT NULL,
                                                        [CKEYZ] VARCHAR2(100)  NOT NULL,
                                                        [TVALO_DKEYZ] VARCHAR2(32000)  NULL,
                                                        [DAGGI] DATE  NULL,
                                                        PRIMARY KEY ([CSOCI],[CKEYZ])
                                                        )";
                        EseguiComando(sqlcommand, cmd);
                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Adds BNASC_DFIEL and BNOUT_DFIEL to GEFIEXFO.
        /// </summary>
        public static void AddColumnsInGEFIEXFO(IAmbiente Ambiente)
        {
            // This is the only helper that opens MYMB_SYS01. GEFIEXFO has to exist there already,
            // since no step in this class creates it; otherwise both ALTERs fail quietly.
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_SYS01.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;

                        sqlcommand = @"ALTER TABLE GEFIEXFO ADD COLUMN BNASC_DFIEL VARCHAR2(1)";
                        EseguiComando(sqlcommand, cmd);

                        sqlcommand = @"ALTER TABLE GEFIEXFO ADD COLUMN BNOUT_DFIEL VARCHAR2(1)";
                        EseguiComando(sqlcommand, cmd);
                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Adds IDCAT and TPATH_DFOTO to MYLOGSIN in MYMB_LOG01, one statement each.
        /// </summary>
        public static void AddColumnsInMYLOGSIN(IAmbiente Ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_LOG01.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;

                        sqlcommand = @"ALTER TABLE MYLOGSIN ADD COLUMN IDCAT INTEGER";
                        EseguiComando(sqlcommand, cmd);

                        sqlcommand = @"ALTER TABLE MYLOGSIN ADD COLUMN TPATH_DFOTO VARCHAR2(4000)";
                        EseguiComando(sqlcommand, cmd);
                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Rebuilds MYDCACHE with CTIPO_DKEYZ in its primary key. It renames the old table aside,
        /// creates the new one, copies the rows when the create succeeded or renames the old table
        /// back when it did not, and then drops the scratch table.
        /// </summary>
        public static void AggiornaMYDCACHE(IAmbiente Ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;


                        // Clears a sqlitestudio_temp_table left from an earlier rebuild. The same
                        // scratch name is used by the MYDCACHE, A_MYDEADOC, A_MYTICKTE and
                        // A_MYASINTE rebuilds in this class.
                        sqlcommand = @"DROP TABLE sqlitestudio_temp_table";
                        EseguiComando(sqlcommand, cmd);

                        // Renaming keeps the old rows under the scratch name while a new MYDCACHE
                        // is created under the original name.
                        sqlcommand = @"ALTER TABLE MYDCACHE RENAME TO sqlitestudio_temp_table";
                        EseguiComando(sqlcommand, cmd);

                        // CTIPO_DKEYZ joins the key with default 'CACH', and NLIVE_DPREF is a new
                        // column. Rows copied below leave NLIVE_DPREF NULL.
                        sqlcommand = @" CREATE TABLE MYDCACHE (
								                    CSOCI       VARCHAR2 (4)     NOT NULL,
								                    CTIPO_DKEYZ VARCHAR2 (8)     NOT NULL DEFAULT 'CACH',
								                    CKEYZ       VARCHAR2 (100)   NOT NULL,
								                    TVALO_DKEYZ VARCHAR2 (32000),
								                    NLIVE_DPREF INTEGER,
								                    DAGGI       DATE,
								                    PRIMARY KEY (
								                        CSOCI,
								                        CTIPO_DKEYZ,
								                        CKEYZ
								                    ))";
                        // A true return means the CREATE failed, so the old table is renamed back
                        // and no copy is attempted.
                        if (EseguiComando(sqlcommand, cmd))
                        {
                            sqlcommand = @"ALTER TABLE sqlitestudio_temp_table RENAME TO MYDCACHE";
                            EseguiComando(sqlcommand, cmd);
                        }
                        else
                        {
                            // Each old row is copied with the literal 'CACHE' in CTIPO_DKEYZ
                            // instead of the column default. For example, a row with CSOCI 'X01'
                            // and CKEYZ 'K1' becomes ('X01', 'CACHE', 'K1', its old TVALO_DKEYZ,
                            // its old DAGGI), with NLIVE_DPREF NULL.
                            sqlcommand = @"INSERT INTO MYDCACHE (
														CSOCI,
														CTIPO_DKEYZ,
														CKEYZ,
														TVALO_DKEYZ,
														DAGGI
									                    )
									                    SELECT CSOCI,
                                                                'CACHE',
														CKEYZ,
														TVALO_DKEYZ,
														DAGGI
									                    FROM sqlitestudio_temp_table";
                            EseguiComando(sqlcommand, cmd);
                        }

                        // Runs on both branches. After a rename back there is no scratch table
                        // left, so this DROP fails quietly.
                        sqlcommand = @"DROP TABLE sqlitestudio_temp_table";
                        EseguiComando(sqlcommand, cmd);

                    }
                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Adds BTIPO_DDEAG with default '0' to A_MYDEADOC. Existing rows read '0', because SQLite
        /// applies an ADD COLUMN default to rows already in the table.
        /// </summary>
        public static void AggiornaA_MYDEADOC(IAmbiente Ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;

                        sqlcommand = @"ALTER TABLE A_MYDEADOC ADD COLUMN BTIPO_DDEAG VARCHAR2(1) DEFAULT '0'";
                        EseguiComando(sqlcommand, cmd);

                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Adds CANOM_DDOCU, defaulting to '0', and TANOM_DDOCU to A_MYTESDOC. Existing rows read
        /// '0' and NULL in them.
        /// </summary>
        public static void AggiornaA_MYTESDOC(IAmbiente Ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;

                        sqlcommand = @"ALTER TABLE A_MYTESDOC ADD COLUMN CANOM_DDOCU VARCHAR2(24) DEFAULT '0'";
                        EseguiComando(sqlcommand, cmd);


                        sqlcommand = @"ALTER TABLE A_MYTESDOC ADD COLUMN TANOM_DDOCU VARCHAR2(255)";
                        EseguiComando(sqlcommand, cmd);
                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Rebuilds A_MYDEADOC by taking a snapshot into a scratch table, dropping and recreating
        /// the table, copying the rows back and then dropping the scratch table.
        /// </summary>
        public static void AggiornaA_MYDEADOC2(IAmbiente Ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;

                        // CREATE TABLE AS copies the rows and column names of A_MYDEADOC but not
                        // its primary key or defaults, which the CREATE below supplies again.
                        sqlcommand = @"CREATE TABLE sqlitestudio_temp_table AS SELECT * FROM A_MYDEADOC;";
                        // A true return means the snapshot failed, because A_MYDEADOC is missing
                        // or a scratch table is left over (nothing drops one first). The method
                        // then returns with A_MYDEADOC unchanged, and the finally still closes the
                        // connection.
                        if (EseguiComando(sqlcommand, cmd))
                        {
                            return;
                        }

                        // The original table is dropped only after the snapshot has succeeded, so
                        // its rows are held in the scratch table at this point.
                        sqlcommand = @"DROP TABLE A_MYDEADOC;";
                        EseguiComando(sqlcommand, cmd);

                        // The same eleven columns as before, with the five-column key and the
                        // default of BTIPO_DDEAG written into the definition.
                        sqlcommand = @"CREATE TABLE A_MYDEADOC (
    CSOCI       VARCHAR2 (4)  NOT NULL,
    OELEN       INTEGER       NOT NULL,
    NPROG_IELEN INTEGER       NOT NULL,
    NRIGA_DDOCU INTEGER       NOT NULL,
    NRIGA_DDEAG INTEGER       NOT NULL,
    TRIGA_DDEAG VARCHAR2 (50),
    CALLE       INTEGER,
    CDIVI       VARCHAR2 (4),
    CUSER       VARCHAR (40),
    DAGGI       DATE,
    BTIPO_DDEAG VARCHAR2 (1)  DEFAULT '0',
    PRIMARY KEY (
        CSOCI,
        OELEN,
        NPROG_IELEN,
        NRIGA_DDOCU,
        NRIGA_DDEAG
    )
);";
                        EseguiComando(sqlcommand, cmd);


                        sqlcommand = @"INSERT INTO A_MYDEADOC (
                           CSOCI,
                           OELEN,
                           NPROG_IELEN,
                           NRIGA_DDOCU,
                           NRIGA_DDEAG,
                           TRIGA_DDEAG,
                           CALLE,
                           CDIVI,
                           CUSER,
                           DAGGI,
                           BTIPO_DDEAG
                       )
                       SELECT CSOCI,
                              OELEN,
                              NPROG_IELEN,
                              NRIGA_DDOCU,
                              NRIGA_DDEAG,
                              TRIGA_DDEAG,
                              CALLE,
                              CDIVI,
                              CUSER,
                              DAGGI,
                              BTIPO_DDEAG
                         FROM sqlitestudio_temp_table;";

                        EseguiComando(sqlcommand, cmd);

                        // Trailing semicolons in these statements are accepted by SQLite, so they
                        // make no difference to EseguiComando.
                        sqlcommand = @"DROP TABLE sqlitestudio_temp_table;";
                        EseguiComando(sqlcommand, cmd);
                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Drops any existing A_MYTICKTE and creates it again, empty, keyed on CSOCI, OELEN and
        /// NPROG_IELEN.
        /// </summary>
        public static void CreaA_MYTICKTE(IAmbiente Ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;

                        // A missing table makes this DROP fail, and the failure is ignored, so on
                        // a database without A_MYTICKTE the CREATE still runs.
                        sqlcommand = @"DROP TABLE A_MYTICKTE;";
                        EseguiComando(sqlcommand, cmd);

                        // Holds 40 text note columns TNOTA_SALFA_00 to 39, 20 REAL columns
                        // TNOTA_SNUDE_00 to 19 and 20 DATE columns TNOTA_SDATA_00 to 19. Later
                        // steps extend the text set to TNOTA_SALFA_79.
                        sqlcommand = @"CREATE TABLE A_MYTICKTE (
                                                    CSOCI          VARCHAR2 (4)    NOT NULL,
                                                    OELEN          INTEGER         NOT NULL,
                                                    NPROG_IELEN    INTEGER         NOT NULL,
                                                    CCAUS_STICK    VARCHAR2 (8),
                                                    YCALE          INTEGER,
                                                    NPROT_DTICK    INTEGER,
                                                    NPROG_DTICK    INTEGER,
                                                    CTIPO_DTICK    VARCHAR2 (8)    NOT NULL,
                                                    OTICK          INTEGER,
                                                    KNTEL          VARCHAR2 (24),
                                                    KNTEL_SCELL_1  VARCHAR2 (24),
                                                    KPERS_DRIFE    VARCHAR2 (50),
                                                    CUSER_DAPER    VARCHAR2 (40),
                                                    DAGGI_DAPER    DATE,
                                                    CUSER_DCHIU    VARCHAR2 (40),
                                                    DAGGI_DCHIU    DATE,
                                                    CSTAT_DTICK    VARCHAR2 (8),
                                                    KAREA_DCOMP    VARCHAR2 (24)   NOT NULL,
                                                    BCHIU_DTICK    VARCHAR2 (1),
                                                    TINTE_SEMAI    VARCHAR2 (50),
                                                    BNOTI_SAUTO    VARCHAR2 (1),
                                                    CUSER_DAGGI    VARCHAR2 (40),
                                                    DAGGI          DATE,
                                                    CGRUP          VARCHAR2 (8),
                                                    BVISI_DCHIU    VARCHAR2 (1),
                                                    CALLE          INTEGER,
                                                    TNOTA_SALFA_00 VARCHAR2 (4000),
                                                    TNOTA_SALFA_01 VARCHAR2 (4000),
                                                    TNOTA_SALFA_02 VARCHAR2 (4000),
                                                    TNOTA_SALFA_03 VARCHAR2 (4000),
                                                    TNOTA_SALFA_04 VARCHAR2 (4000),
                                                    TNOTA_SALFA_05 VARCHAR2 (4000),
                                                    TNOTA_SALFA_06 VARCHAR2 (4000),
                                                    TNOTA_SALFA_07 VARCHAR2 (4000),
                                                    TNOTA_SALFA_08 VARCHAR2 (4000),
                                                    TNOTA_SALFA_09 VARCHAR2 (4000),
                                                    TNOTA_SALFA_10 VARCHAR2 (4000),
                                                    TNOTA_SALFA_11 VARCHAR2 (4000),
                                                    TNOTA_SALFA_12 VARCHAR2 (4000),
                                                    TNOTA_SALFA_13 VARCHAR2 (4000),
                                                    TNOTA_SALFA_14 VARCHAR2 (4000),
                                                    TNOTA_SALFA_15 VARCHAR2 (4000),
                                                    TNOTA_SALFA_16 VARCHAR2 (4000),
                                                    TNOTA_SALFA_17 VARCHAR2 (4000),
                                                    TNOTA_SALFA_18 VARCHAR2 (4000),
                                                    TNOTA_SALFA_19 VARCHAR2 (4000),
                                                    TNOTA_SALFA_20 VARCHAR2 (4000),
                                                    TNOTA_SALFA_21 VARCHAR2 (4000),
                                                    TNOTA_SALFA_22 VARCHAR2 (4000),
                                                    TNOTA_SALFA_23 VARCHAR2 (4000),
                                                    TNOTA_SALFA_24 VARCHAR2 (4000),
                                                    TNOTA_SALFA_25 VARCHAR2 (4000),
                                                    TNOTA_SALFA_26 VARCHAR2 (4000),
                                                    TNOTA_SALFA_27 VARCHAR2 (4000),
                                                    TNOTA_SALFA_28 VARCHAR2 (4000),
                                                    TNOTA_SALFA_29 VARCHAR2 (4000),
                                                    TNOTA_SALFA_30 VARCHAR2 (4000),
                                                    TNOTA_SALFA_31 VARCHAR2 (4000),
                                                    TNOTA_SALFA_32 VARCHAR2 (4000),
                                                    TNOTA_SALFA_33 VARCHAR2 (4000),
                                                    TNOTA_SALFA_34 VARCHAR2 (4000),
                                                    TNOTA_SALFA_35 VARCHAR2 (4000),
                                                    TNOTA_SALFA_36 VARCHAR2 (4000),
                                                    TNOTA_SALFA_37 VARCHAR2 (4000),
                                                    TNOTA_SALFA_38 VARCHAR2 (4000),
                                                    TNOTA_SALFA_39 VARCHAR2 (4000),
                                                    TNOTA_SNUDE_00 REAL,
                                                    TNOTA_SNUDE_01 REAL,
                                                    TNOTA_SNUDE_02 REAL,
                                                    TNOTA_SNUDE_03 REAL,
                                                    TNOTA_SNUDE_04 REAL,
                                                    TNOTA_SNUDE_05 REAL,
                                                    TNOTA_SNUDE_06 REAL,
                                                    TNOTA_SNUDE_07 REAL,
                                                    TNOTA_SNUDE_08 REAL,
                                                    TNOTA_SNUDE_09 REAL,
                                                    TNOTA_SNUDE_10 REAL,
                                                    TNOTA_SNUDE_11 REAL,
                                                    TNOTA_SNUDE_12 REAL,
                                                    TNOTA_SNUDE_13 REAL,
                                                    TNOTA_SNUDE_14 REAL,
                                                    TNOTA_SNUDE_15 REAL,
                                                    TNOTA_SNUDE_16 REAL,
                                                    TNOTA_SNUDE_17 REAL,
                                                    TNOTA_SNUDE_18 REAL,
                                                    TNOTA_SNUDE_19 REAL,
                                                    TNOTA_SDATA_00 DATE,
                                                    TNOTA_SDATA_01 DATE,
                                                    TNOTA_SDATA_02 DATE,
                                                    TNOTA_SDATA_03 DATE,
                                                    TNOTA_SDATA_04 DATE,
                                                    TNOTA_SDATA_05 DATE,
                                                    TNOTA_SDATA_06 DATE,
                                                    TNOTA_SDATA_07 DATE,
                                                    TNOTA_SDATA_08 DATE,
                                                    TNOTA_SDATA_09 DATE,
                                                    TNOTA_SDATA_10 DATE,
                                                    TNOTA_SDATA_11 DATE,
                                                    TNOTA_SDATA_12 DATE,
                                                    TNOTA_SDATA_13 DATE,
                                                    TNOTA_SDATA_14 DATE,
                                                    TNOTA_SDATA_15 DATE,
                                                    TNOTA_SDATA_16 DATE,
                                                    TNOTA_SDATA_17 DATE,
                                                    TNOTA_SDATA_18 DATE,
                                                    TNOTA_SDATA_19 DATE,
                                                    CANAG          VARCHAR2 (40),
                                                    CINDI          VARCHAR2 (40),
                                                    OELEN_DDOCU    INTEGER,
                                                    NPROG_IELEN_D  INTEGER,
                                                    CCAUS_SDOCU    VARCHAR2 (8),
                                                    YCALE_DDOCU    INTEGER,
                                                    NPROT_DDOCU_D  INTEGER,
                                                    OARTI          VARCHAR2 (40),
                                                    NSTAT_DINOL    INTEGER,
                                                    DINIZ_DINOL    DATE,
                                                    DFINE_DINOL    DATE,
                                                    BANNU_DINOL    VARCHAR2 (1),
                                                    BERRO_DINOL    VARCHAR2 (1),
                                                    TERRO_DINOL    VARCHAR2 (4000),
                                                    OELEN_DBMSX    INTEGER,
                                                    NPROG_IELEN_B  INTEGER,
                                                    PRIMARY KEY (
                                                        CSOCI,
                                                        OELEN,
                                                        NPROG_IELEN
                                                    )
                                                );";
                        // CTIPO_DTICK and KAREA_DCOMP are NOT NULL with no default, so every
                        // insert has to supply them.
                        EseguiComando(sqlcommand, cmd);

                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Creates A_GENUMANN keyed on CSOCI, YCALE and CNUME_DANNO. Nothing is dropped first, so
        /// an existing table and its rows stay as they are.
        /// </summary>
        public static void CreaA_GENUMANN(IAmbiente Ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;
                        
                        string sqlcommand = string.Empty;

                        // NNUME_PCALE is NOT NULL with no default, so inserts have to give it a
                        // value.
                        sqlcommand = @"CREATE TABLE A_GENUMANN (
                                                        CSOCI       VARCHAR2 (4)  NOT NULL,
                                                        YCALE       INTEGER       NOT NULL,
                                                        CNUME_DANNO VARCHAR2 (4)  NOT NULL,
                                                        NNUME_PCALE INTEGER       NOT NULL,
                                                        CUSER       VARCHAR2 (40),
                                                        DAGGI       DATE,
                                                        PRIMARY KEY (
                                                            CSOCI,
                                                            YCALE,
                                                            CNUME_DANNO
                                                        )
                                                    );";
                        EseguiComando(sqlcommand, cmd);

                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Creates A_GENUMERA keyed on IDNUM alone, with IDPRO required. An existing table is kept.
        /// </summary>
        public static void CreaA_GENUMERA(IAmbiente Ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;

                        sqlcommand = @"CREATE TABLE A_GENUMERA (
                                                        IDNUM VARCHAR2 (24) NOT NULL,
                                                        IDPRO INTEGER       NOT NULL,
                                                        DAGGI DATE,
                                                        PRIMARY KEY (
                                                            IDNUM
                                                        )
                                                    );";
                        EseguiComando(sqlcommand, cmd);

                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Creates A_MYARTMAG keyed on CSOCI, OARTI and IARTI, where IARTI is a DATE. An existing
        /// table is kept unchanged.
        /// </summary>
        public static void CreaA_MYARTMAG(IAmbiente Ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;

                        // BDELE is NOT NULL with no default, so inserts have to supply it, while
                        // BARTI_SRICH falls back to 'N' when left out.
                        sqlcommand = @"CREATE TABLE A_MYARTMAG (
                                                    CSOCI         VARCHAR2 (4)    NOT NULL,
                                                    OARTI         VARCHAR2 (40)   NOT NULL,
                                                    IARTI         DATE            NOT NULL,
                                                    CARTI         VARCHAR2 (24)   NOT NULL,
                                                    TARTI         VARCHAR2 (255),
                                                    CUNMI_DMAGA   VARCHAR2 (8),
                                                    CCATE_SSCVE   VARCHAR2 (24),
                                                    CAIVA         VARCHAR2 (24),
                                                    BAGEV_SXIVA   VARCHAR2 (1),
                                                    CSTAT_DARTI   VARCHAR2 (4),
                                                    QLOTT_SCOMM   REAL,
                                                    CARTI_SESTE   VARCHAR2 (24),
                                                    CCATE_SGESA   VARCHAR2 (4),
                                                    CCATE_SCRTA   VARCHAR2 (4),
                                                    QSCOR_SMINX   REAL,
                                                    BARTI_SEFFE   VARCHAR2 (1),
                                                    BARTI_SPROT   VARCHAR2 (1),
                                                    CTIPO_DARTI   VARCHAR2 (24),
                                                    CCATE_SCPAC   VARCHAR2 (4),
                                                    CNUME_DCOCG_A VARCHAR2 (4),
                                                    NCOCG_DCNTR_A VARCHAR2 (40),
                                                    CCATE_SCPVE   VARCHAR2 (4),
                                                    CNUME_DCOCG_V VARCHAR2 (4),
                                                    NCOCG_DCNTR_V VARCHAR2 (40),
                                                    CCATE_SPROV   VARCHAR2 (24),
                                                    CCATE_SSCAC   VARCHAR2 (24),
                                                    ODISE         VARCHAR2 (40),
                                                    OARTI_XRFCI   VARCHAR2 (40),
                                                    OARTI_XRFDB   VARCHAR2 (40),
                                                    OARTI_XRFDP   VARCHAR2 (40),
                                                    OARTI_XRIFE   VARCHAR2 (40),
                                                    CTIPO_DCOQU   VARCHAR2 (4),
                                                    CUNMI_SPESO   VARCHAR2 (8),
                                                    QPESO         REAL,
                                                    CUNMI_SVOLU   VARCHAR2 (8),
                                                    QVOLU         REAL,
                                                    TMATE         VARCHAR2 (50),
                                                    TTRAT         VARCHAR2 (50),
                                                    TFINI         VARCHAR2 (50),
                                                    QPESO_SSPEC   REAL,
                                                    QRESA         REAL,
                                                    CCATE_STOLL   VARCHAR2 (4),
                                                    CCATE_SETIC   VARCHAR2 (4),
                                                    OARTI_XSOST   VARCHAR2 (40),
                                                    DSOST_DARTI   DATE,
                                                    CCATE_SQLTA   VARCHAR2 (4),
                                                    CCATE_SPCTA   VARCHAR2 (4),
                                                    CCATE_SSTOC   VARCHAR2 (4),
                                                    QPUNT_DRIOR   REAL,
                                                    QSCOR_SMAXX   REAL,
                                                    QLOTT_SMINX   REAL,
                                                    QLOTT_SMAXX   REAL,
                                                    QLOTT_SSTND   REAL,
                                                    QLOTT_SECON   REAL,
                                                    QLOTT_SPROD   REAL,
                                                    QAPPR_XLOTT   REAL,
                                                    QGGGG_DLTIM   REAL,
                                                    QGGGG_DANTI   REAL,
                                                    QGGGG_DPREA   REAL,
                                                    QGGGG_DACCU   REAL,
                                                    CTIPO_DMAGA   VARCHAR2 (4),
                                                    CMAGA         VARCHAR2 (24),
                                                    BMAGA_SOBBL   VARCHAR2 (1),
                                                    DINSE_IANAG   DATE,
                                                    TNOCO         VARCHAR2 (50),
                                                    NCOEF_SSUPP   REAL,
                                                    OCESP         VARCHAR2 (40),
                                                    BASSO_ACONA   VARCHAR2 (1),
                                                    CASSO_XCONA   VARCHAR2 (4),
                                                    QPESO_XCONA   REAL,
                                                    QSUPF_XCONA   REAL,
                                                    CUNMI_SDIME   VARCHAR2 (8),
                                                    QDIME_SALTZ   REAL,
                                                    QDIME_SMAXB   REAL,
                                                    QDIME_SMINB   REAL,
                                                    CCATE_SVAMA   VARCHAR2 (4),
                                                    CTIPO_DLOTT   VARCHAR2 (4),
                                                    CNUME_DLOTT   VARCHAR2 (4),
                                                    CCATE_SSTAT   VARCHAR2 (24),
                                                    DCAMB_SGESA   DATE,
                                                    CCATE_SSCAC_R VARCHAR2 (24),
                                                    CARTI_SLUNG   VARCHAR2 (50),
                                                    TFORM_DLOTT_S VARCHAR2 (50),
                                                    TFORM_DLOTT_C VARCHAR2 (50),
                                                    TETIC_DLOTT   VARCHAR2 (50),
                                                    CTIPO_DCDCX   VARCHAR2 (8),
                                                    CCDCX         VARCHAR2 (24),
                                                    BDELE         VARCHAR2 (1)    NOT NULL,
                                                    CALLE         INTEGER,
                                                    CDIVI         VARCHAR2 (4),
                                                    CPREC_DARTI   VARCHAR2 (24),
                                                    TLINK         VARCHAR2 (4000),
                                                    BINSE_INOCL   VARCHAR2 (1),
                                                    BESAU         VARCHAR2 (1),
                                                    OARTI_XGRUP   VARCHAR2 (40),
                                                    TPATH_DFOTO   VARCHAR2 (4000),
                                                    NDECI_XUNMI   INTEGER,
                                                    BUSAT_XCODI   VARCHAR2 (1),
                                                    BNUOV         VARCHAR2 (1),
                                                    BSTAG         VARCHAR2 (1),
                                                    BPREN         VARCHAR2 (1),
                                                    BBLOC_XCATA   VARCHAR2 (1),
                                                    CCATA         VARCHAR2 (24),
                                                    CNUME_DTAGL   VARCHAR2 (8),
                                                    BATTI_STAGL   VARCHAR2 (1),
                                                    BATTI_SCOLO   VARCHAR2 (1),
                                                    BPROM_STEOR   VARCHAR2 (1),
                                                    BARTI_SRICH   VARCHAR2 (1)    DEFAULT 'N',
                                                    PRIMARY KEY (
                                                        CSOCI,
                                                        OARTI,
                                                        IARTI
                                                    )
                                                );";
                        EseguiComando(sqlcommand, cmd);

                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Creates A_MYDISBAS keyed on CSOCI, OARTI, BPROV_ODEFI_A and NDIBA. An existing table is
        /// kept.
        /// </summary>
        public static void CreaA_MYDISBAS(IAmbiente Ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;
                        
                        string sqlcommand = string.Empty;

                        // BUSAT_XDEFA and BUSAT_XVARI are NOT NULL with no default, so every
                        // insert has to give both.
                        sqlcommand = @"CREATE TABLE A_MYDISBAS (
                                                        CSOCI         VARCHAR2 (4)  NOT NULL,
                                                        OARTI         VARCHAR2 (40) NOT NULL,
                                                        BPROV_ODEFI_A VARCHAR2 (1)  NOT NULL,
                                                        NDIBA         INTEGER       NOT NULL,
                                                        TDIBA         VARCHAR2 (50),
                                                        BUSAT_XDEFA   VARCHAR2 (1)  NOT NULL,
                                                        CALLE         INTEGER,
                                                        CDIVI         VARCHAR2 (4),
                                                        CUSER         INTEGER,
                                                        DAGGI         DATE,
                                                        BUSAT_XVARI   VARCHAR2 (1)  NOT NULL,
                                                        NDIBA_DRIFE   INTEGER,
                                                        CDIBA         VARCHAR2 (4),
                                                        CTIPO_DDIBA   VARCHAR2 (4),
                                                        NREVI_DDIBA_1 INTEGER,
                                                        NREVI_DDIBA_2 INTEGER,
                                                        CTIPO_DLEGA   VARCHAR2 (1),
                                                        PRIMARY KEY (
                                                            CSOCI,
                                                            OARTI,
                                                            BPROV_ODEFI_A,
                                                            NDIBA
                                                        )
                                                    );";
                        EseguiComando(sqlcommand, cmd);

                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Creates A_MYLEGAMI keyed on the four A_MYDISBAS key columns plus NPOSI_DLEGA. An
        /// existing table is kept.
        /// </summary>
        public static void CreaA_MYLEGAMI(IAmbiente Ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;

                        // OARTI_SCOMP is NOT NULL along with the five key columns, so inserts have
                        // to supply it.
                        sqlcommand = @"CREATE TABLE A_MYLEGAMI (
                                                    CSOCI         VARCHAR2 (4)    NOT NULL,
                                                    OARTI         VARCHAR2 (40)   NOT NULL,
                                                    BPROV_ODEFI_A VARCHAR2 (1)    NOT NULL,
                                                    NDIBA         INTEGER         NOT NULL,
                                                    NPOSI_DLEGA   INTEGER         NOT NULL,
                                                    OARTI_SCOMP   VARCHAR2 (40)   NOT NULL,
                                                    TLEGA         VARCHAR2 (1000),
                                                    QCOMP_NARTI   REAL,
                                                    PPERD         REAL,
                                                    NORDI         INTEGER,
                                                    CTIPO_DLEGA   VARCHAR2 (4),
                                                    CALLE         INTEGER,
                                                    CDIVI         VARCHAR2 (4),
                                                    CUSER         INTEGER,
                                                    DAGGI         DATE,
                                                    NVARI_DLEGA   INTEGER,
                                                    CORDI         VARCHAR2 (24),
                                                    NDIBA_DREVI   INTEGER,
                                                    CTIPO_DSFAS   VARCHAR2 (4),
                                                    NVERS_DPROD   INTEGER,
                                                    NVERS_SREVI   INTEGER,
                                                    FUTIL         DATE,
                                                    SUTIL         DATE,
                                                    TNOTA_DLEGA_1 VARCHAR (50),
                                                    TNOTA_DLEGA_2 VARCHAR (50),
                                                    TNOTA_DLEGA_3 VARCHAR (50),
                                                    TNOTA_DLEGA_4 VARCHAR (50),
                                                    TNOTA_DLEGA_5 VARCHAR (50),
                                                    NNOTA_DLEGA_1 REAL,
                                                    NNOTA_DLEGA_2 REAL,
                                                    NNOTA_DLEGA_3 REAL,
                                                    NNOTA_DLEGA_4 REAL,
                                                    NNOTA_DLEGA_5 REAL,
                                                    DNOTA_DLEGA_1 DATE,
                                                    DNOTA_DLEGA_2 DATE,
                                                    DNOTA_DLEGA_3 DATE,
                                                    DNOTA_DLEGA_4 DATE,
                                                    DNOTA_DLEGA_5 DATE,
                                                    CZONA_DCOMM   VARCHAR (4),
                                                    CUNMI_SALTE   VARCHAR (4),
                                                    QCOMP_NARTI_A REAL,
                                                    AVALO_SVEND   REAL,
                                                    TLEGA_SLUNG   VARCHAR (4000),
                                                    PRIMARY KEY (
                                                        CSOCI,
                                                        OARTI,
                                                        BPROV_ODEFI_A,
                                                        NDIBA,
                                                        NPOSI_DLEGA
                                                    )
                                                );";
                        EseguiComando(sqlcommand, cmd);

                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Rebuilds A_MYTICKTE to add DINIZ_DVALI and DFINE_DVALI, using the rename, create, copy
        /// and drop sequence also used for MYDCACHE.
        /// </summary>
        public static void UpdateA_MYTICKTE(IAmbiente Ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;


                        // Removes a leftover scratch table so that the rename below can use the
                        // name.
                        sqlcommand = @"DROP TABLE sqlitestudio_temp_table";
                        EseguiComando(sqlcommand, cmd);

                        // If A_MYTICKTE is missing, this rename fails quietly, the CREATE below
                        // then succeeds, and the copy finds no scratch table, leaving the new
                        // table empty.
                        sqlcommand = @"ALTER TABLE A_MYTICKTE RENAME TO sqlitestudio_temp_table";
                        EseguiComando(sqlcommand, cmd);

                        // The same definition as CreaA_MYTICKTE, plus DINIZ_DVALI and DFINE_DVALI
                        // at the end.
                        sqlcommand = @" CREATE TABLE A_MYTICKTE (
    CSOCI          VARCHAR2 (4)    NOT NULL,
    OELEN          INTEGER         NOT NULL,
    NPROG_IELEN    INTEGER         NOT NULL,
    CCAUS_STICK    VARCHAR2 (8),
    YCALE          INTEGER,
    NPROT_DTICK    INTEGER,
    NPROG_DTICK    INTEGER,
    CTIPO_DTICK    VARCHAR2 (8)    NOT NULL,
    OTICK          INTEGER,
    KNTEL          VARCHAR2 (24),
    KNTEL_SCELL_1  VARCHAR2 (24),
    KPERS_DRIFE    VARCHAR2 (50),
    CUSER_DAPER    VARCHAR2 (40),
    DAGGI_DAPER    DATE,
    CUSER_DCHIU    VARCHAR2 (40),
    DAGGI_DCHIU    DATE,
    CSTAT_DTICK    VARCHAR2 (8),
    KAREA_DCOMP    VARCHAR2 (24)   NOT NULL,
    BCHIU_DTICK    VARCHAR2 (1),
    TINTE_SEMAI    VARCHAR2 (50),
    BNOTI_SAUTO    VARCHAR2 (1),
    CUSER_DAGGI    VARCHAR2 (40),
    DAGGI          DATE,
    CGRUP          VARCHAR2 (8),
    BVISI_DCHIU    VARCHAR2 (1),
    CALLE          INTEGER,
    TNOTA_SALFA_00 VARCHAR2 (4000),
    TNOTA_SALFA_01 VARCHAR2 (4000),
    TNOTA_SALFA_02 VARCHAR2 (4000),
    TNOTA_SALFA_03 VARCHAR2 (4000),
    TNOTA_SALFA_04 VARCHAR2 (4000),
    TNOTA_SALFA_05 VARCHAR2 (4000),
    TNOTA_SALFA_06 VARCHAR2 (4000),
    TNOTA_SALFA_07 VARCHAR2 (4000),
    TNOTA_SALFA_08 VARCHAR2 (4000),
    TNOTA_SALFA_09 VARCHAR2 (4000),
    TNOTA_SALFA_10 VARCHAR2 (4000),
    TNOTA_SALFA_11 VARCHAR2 (4000),
    TNOTA_SALFA_12 VARCHAR2 (4000),
    TNOTA_SALFA_13 VARCHAR2 (4000),
    TNOTA_SALFA_14 VARCHAR2 (4000),
    TNOTA_SALFA_15 VARCHAR2 (4000),
    TNOTA_SALFA_16 VARCHAR2 (4000),
    TNOTA_SALFA_17 VARCHAR2 (4000),
    TNOTA_SALFA_18 VARCHAR2 (4000),
    TNOTA_SALFA_19 VARCHAR2 (4000),
    TNOTA_SALFA_20 VARCHAR2 (4000),
    TNOTA_SALFA_21 VARCHAR2 (4000),
    TNOTA_SALFA_22 VARCHAR2 (4000),
    TNOTA_SALFA_23 VARCHAR2 (4000),
    TNOTA_SALFA_24 VARCHAR2 (4000),
    TNOTA_SALFA_25 VARCHAR2 (4000),
    TNOTA_SALFA_26 VARCHAR2 (4000),
    TNOTA_SALFA_27 VARCHAR2 (4000),
    TNOTA_SALFA_28 VARCHAR2 (4000),
    TNOTA_SALFA_29 VARCHAR2 (4000),
    TNOTA_SALFA_30 VARCHAR2 (4000),
    TNOTA_SALFA_31 VARCHAR2 (4000),
    TNOTA_SALFA_32 VARCHAR2 (4000),
    TNOTA_SALFA_33 VARCHAR2 (4000),
    TNOTA_SALFA_34 VARCHAR2 (4000),
    TNOTA_SALFA_35 VARCHAR2 (4000),
    TNOTA_SALFA_36 VARCHAR2 (4000),
    TNOTA_SALFA_37 VARCHAR2 (4000),
    TNOTA_SALFA_38 VARCHAR2 (4000),
    TNOTA_SALFA_39 VARCHAR2 (4000),
    TNOTA_SNUDE_00 REAL,
    TNOTA_SNUDE_01 REAL,
    TNOTA_SNUDE_02 REAL,
    TNOTA_SNUDE_03 REAL,
    TNOTA_SNUDE_04 REAL,
    TNOTA_SNUDE_05 REAL,
    TNOTA_SNUDE_06 REAL,
    TNOTA_SNUDE_07 REAL,
    TNOTA_SNUDE_08 REAL,
    TNOTA_SNUDE_09 REAL,
    TNOTA_SNUDE_10 REAL,
    TNOTA_SNUDE_11 REAL,
    TNOTA_SNUDE_12 REAL,
    TNOTA_SNUDE_13 REAL,
    TNOTA_SNUDE_14 REAL,
    TNOTA_SNUDE_15 REAL,
    TNOTA_SNUDE_16 REAL,
    TNOTA_SNUDE_17 REAL,
    TNOTA_SNUDE_18 REAL,
    TNOTA_SNUDE_19 REAL,
    TNOTA_SDATA_00 DATE,
    TNOTA_SDATA_01 DATE,
    TNOTA_SDATA_02 DATE,
    TNOTA_SDATA_03 DATE,
    TNOTA_SDATA_04 DATE,
    TNOTA_SDATA_05 DATE,
    TNOTA_SDATA_06 DATE,
    TNOTA_SDATA_07 DATE,
    TNOTA_SDATA_08 DATE,
    TNOTA_SDATA_09 DATE,
    TNOTA_SDATA_10 DATE,
    TNOTA_SDATA_11 DATE,
    TNOTA_SDATA_12 DATE,
    TNOTA_SDATA_13 DATE,
    TNOTA_SDATA_14 DATE,
    TNOTA_SDATA_15 DATE,
    TNOTA_SDATA_16 DATE,
    TNOTA_SDATA_17 DATE,
    TNOTA_SDATA_18 DATE,
    TNOTA_SDATA_19 DATE,
    CANAG          VARCHAR2 (40),
    CINDI          VARCHAR2 (40),
    OELEN_DDOCU    INTEGER,
    NPROG_IELEN_D  INTEGER,
    CCAUS_SDOCU    VARCHAR2 (8),
    YCALE_DDOCU    INTEGER,
    NPROT_DDOCU_D  INTEGER,
    OARTI          VARCHAR2 (40),
    NSTAT_DINOL    INTEGER,
    DINIZ_DINOL    DATE,
    DFINE_DINOL    DATE,
    BANNU_DINOL    VARCHAR2 (1),
    BERRO_DINOL    VARCHAR2 (1),
    TERRO_DINOL    VARCHAR2 (4000),
    OELEN_DBMSX    INTEGER,
    NPROG_IELEN_B  INTEGER,
    DINIZ_DVALI    DATE,
    DFINE_DVALI    DATE,
    PRIMARY KEY (
        CSOCI,
        OELEN,
        NPROG_IELEN
    )
)";
                        // A true return means the new table could not be created, so the old one
                        // is renamed back and keeps all its rows.
                        if (EseguiComando(sqlcommand, cmd))
                        {
                            sqlcommand = @"ALTER TABLE sqlitestudio_temp_table RENAME TO A_MYTICKTE";
                            EseguiComando(sqlcommand, cmd);
                        }
                        else
                        {
                            sqlcommand = @"INSERT INTO A_MYTICKTE (
                           CSOCI,
                           OELEN,
                           NPROG_IELEN,
                           CCAUS_STICK,
                           YCALE,
                           NPROT_DTICK,
                           NPROG_DTICK,
                           CTIPO_DTICK,
                           OTICK,
                           KNTEL,
                           KNTEL_SCELL_1,
                           KPERS_DRIFE,
                           CUSER_DAPER,
                           DAGGI_DAPER,
                           CUSER_DCHIU,
                           DAGGI_DCHIU,
                           CSTAT_DTICK,
                           KAREA_DCOMP,
                           BCHIU_DTICK,
                           TINTE_SEMAI,
                           BNOTI_SAUTO,
                           CUSER_DAGGI,
                           DAGGI,
                           CGRUP,
                           BVISI_DCHIU,
                           CALLE,
                           TNOTA_SALFA_00,
                           TNOTA_SALFA_01,
                           TNOTA_SALFA_02,
                           TNOTA_SALFA_03,
                           TNOTA_SALFA_04,
                           TNOTA_SALFA_05,
                           TNOTA_SALFA_06,
                           TNOTA_SALFA_07,
                           TNOTA_SALFA_08,
                           TNOTA_SALFA_09,
                           TNOTA_SALFA_10,
                           TNOTA_SALFA_11,
                           TNOTA_SALFA_12,
                           TNOTA_SALFA_13,
                           TNOTA_SALFA_14,
                           TNOTA_SALFA_15,
                           TNOTA_SALFA_16,
                           TNOTA_SALFA_17,
                           TNOTA_SALFA_18,
                           TNOTA_SALFA_19,
                           TNOTA_SALFA_20,
                           TNOTA_SALFA_21,
                           TNOTA_SALFA_22,
                           TNOTA_SALFA_23,
                           TNOTA_SALFA_24,
                           TNOTA_SALFA_25,
                           TNOTA_SALFA_26,
                           TNOTA_SALFA_27,
                           TNOTA_SALFA_28,
                           TNOTA_SALFA_29,
                           TNOTA_SALFA_30,
                           TNOTA_SALFA_31,
                           TNOTA_SALFA_32,
                           TNOTA_SALFA_33,
                           TNOTA_SALFA_34,
                           TNOTA_SALFA_35,
                           TNOTA_SALFA_36,
                           TNOTA_SALFA_37,
                           TNOTA_SALFA_38,
                           TNOTA_SALFA_39,
                           TNOTA_SNUDE_00,
                           TNOTA_SNUDE_01,
                           TNOTA_SNUDE_02,
                           TNOTA_SNUDE_03,
                           TNOTA_SNUDE_04,
                           TNOTA_SNUDE_05,
                           TNOTA_SNUDE_06,
                           TNOTA_SNUDE_07,
                           TNOTA_SNUDE_08,
                           TNOTA_SNUDE_09,
                           TNOTA_SNUDE_10,
                           TNOTA_SNUDE_11,
                           TNOTA_SNUDE_12,
                           TNOTA_SNUDE_13,
                           TNOTA_SNUDE_14,
                           TNOTA_SNUDE_15,
                           TNOTA_SNUDE_16,
                           TNOTA_SNUDE_17,
                           TNOTA_SNUDE_18,
                           TNOTA_SNUDE_19,
                           TNOTA_SDATA_00,
                           TNOTA_SDATA_01,
                           TNOTA_SDATA_02,
                           TNOTA_SDATA_03,
                           TNOTA_SDATA_04,
                           TNOTA_SDATA_05,
                           TNOTA_SDATA_06,
                           TNOTA_SDATA_07,
                           TNOTA_SDATA_08,
                           TNOTA_SDATA_09,
                           TNOTA_SDATA_10,
                           TNOTA_SDATA_11,
                           TNOTA_SDATA_12,
                           TNOTA_SDATA_13,
                           TNOTA_SDATA_14,
                           TNOTA_SDATA_15,
                           TNOTA_SDATA_16,
                           TNOTA_SDATA_17,
                           TNOTA_SDATA_18,
                           TNOTA_SDATA_19,
                           CANAG,
                           CINDI,
                           OELEN_DDOCU,
                           NPROG_IELEN_D,
                           CCAUS_SDOCU,
                           YCALE_DDOCU,
                           NPROT_DDOCU_D,
                           OARTI,
                           NSTAT_DINOL,
                           DINIZ_DINOL,
                           DFINE_DINOL,
                           BANNU_DINOL,
                           BERRO_DINOL,
                           TERRO_DINOL,
                           OELEN_DBMSX,
                           NPROG_IELEN_B
                       )
                       SELECT CSOCI,
                              OELEN,
                              NPROG_IELEN,
                              CCAUS_STICK,
                              YCALE,
                              NPROT_DTICK,
                              NPROG_DTICK,
                              CTIPO_DTICK,
                              OTICK,
                              KNTEL,
                              KNTEL_SCELL_1,
                              KPERS_DRIFE,
                              CUSER_DAPER,
                              DAGGI_DAPER,
                              CUSER_DCHIU,
                              DAGGI_DCHIU,
                              CSTAT_DTICK,
                              KAREA_DCOMP,
                              BCHIU_DTICK,
                              TINTE_SEMAI,
                              BNOTI_SAUTO,
                              CUSER_DAGGI,
                              DAGGI,
                              CGRUP,
                              BVISI_DCHIU,
                              CALLE,
                              TNOTA_SALFA_00,
                              TNOTA_SALFA_01,
                              TNOTA_SALFA_02,
                              TNOTA_SALFA_03,
                              TNOTA_SALFA_04,
                              TNOTA_SALFA_05,
                              TNOTA_SALFA_06,
                              TNOTA_SALFA_07,
                              TNOTA_SALFA_08,
                              TNOTA_SALFA_09,
                              TNOTA_SALFA_10,
                              TNOTA_SALFA_11,
                              TNOTA_SALFA_12,
                              TNOTA_SALFA_13,
                              TNOTA_SALFA_14,
                              TNOTA_SALFA_15,
                              TNOTA_SALFA_16,
                              TNOTA_SALFA_17,
                              TNOTA_SALFA_18,
                              TNOTA_SALFA_19,
                              TNOTA_SALFA_20,
                              TNOTA_SALFA_21,
                              TNOTA_SALFA_22,
                              TNOTA_SALFA_23,
                              TNOTA_SALFA_24,
                              TNOTA_SALFA_25,
                              TNOTA_SALFA_26,
                              TNOTA_SALFA_27,
                              TNOTA_SALFA_28,
                              TNOTA_SALFA_29,
                              TNOTA_SALFA_30,
                              TNOTA_SALFA_31,
                              TNOTA_SALFA_32,
                              TNOTA_SALFA_33,
                              TNOTA_SALFA_34,
                              TNOTA_SALFA_35,
                              TNOTA_SALFA_36,
                              TNOTA_SALFA_37,
                              TNOTA_SALFA_38,
                              TNOTA_SALFA_39,
                              TNOTA_SNUDE_00,
                              TNOTA_SNUDE_01,
                              TNOTA_SNUDE_02,
                              TNOTA_SNUDE_03,
                              TNOTA_SNUDE_04,
                              TNOTA_SNUDE_05,
                              TNOTA_SNUDE_06,
                              TNOTA_SNUDE_07,
                              TNOTA_SNUDE_08,
                              TNOTA_SNUDE_09,
                              TNOTA_SNUDE_10,
                              TNOTA_SNUDE_11,
                              TNOTA_SNUDE_12,
                              TNOTA_SNUDE_13,
                              TNOTA_SNUDE_14,
                              TNOTA_SNUDE_15,
                              TNOTA_SNUDE_16,
                              TNOTA_SNUDE_17,
                              TNOTA_SNUDE_18,
                              TNOTA_SNUDE_19,
                              TNOTA_SDATA_00,
                              TNOTA_SDATA_01,
                              TNOTA_SDATA_02,
                              TNOTA_SDATA_03,
                              TNOTA_SDATA_04,
                              TNOTA_SDATA_05,
                              TNOTA_SDATA_06,
                              TNOTA_SDATA_07,
                              TNOTA_SDATA_08,
                              TNOTA_SDATA_09,
                              TNOTA_SDATA_10,
                              TNOTA_SDATA_11,
                              TNOTA_SDATA_12,
                              TNOTA_SDATA_13,
                              TNOTA_SDATA_14,
                              TNOTA_SDATA_15,
                              TNOTA_SDATA_16,
                              TNOTA_SDATA_17,
                              TNOTA_SDATA_18,
                              TNOTA_SDATA_19,
                              CANAG,
                              CINDI,
                              OELEN_DDOCU,
                              NPROG_IELEN_D,
                              CCAUS_SDOCU,
                              YCALE_DDOCU,
                              NPROT_DDOCU_D,
                              OARTI,
                              NSTAT_DINOL,
                              DINIZ_DINOL,
                              DFINE_DINOL,
                              BANNU_DINOL,
                              BERRO_DINOL,
                              TERRO_DINOL,
                              OELEN_DBMSX,
                              NPROG_IELEN_B
                         FROM sqlitestudio_temp_table";

                            EseguiComando(sqlcommand, cmd);
                        }

                        // After a successful copy, this removes the old rows held under the
                        // scratch name.
                        sqlcommand = @"DROP TABLE sqlitestudio_temp_table";
                        EseguiComando(sqlcommand, cmd);

                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Drops A_MYASINTE and creates it again, empty, keyed on CSOCI, OELEN and NPROG_IELEN,
        /// with a unique index on CSOCI and OINTE.
        /// </summary>
        public static void CreateA_MYASINTE(IAmbiente Ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;
                        
                        string sqlcommand = string.Empty;

                        // Dropping the table also drops A_MYASINTE_UD01, so the index can be
                        // created again below.
                        sqlcommand = @"DROP TABLE A_MYASINTE";
                        EseguiComando(sqlcommand, cmd);

                        // The $ prefix makes this an interpolated string, but it holds no braces,
                        // so the SQL is used exactly as written.
                        sqlcommand = $@" CREATE TABLE A_MYASINTE (
                                                        CSOCI         VARCHAR2 (4)    NOT NULL,
                                                        OELEN         INTEGER         NOT NULL,
                                                        NPROG_IELEN   INTEGER         NOT NULL,
                                                        OINTE         VARCHAR2 (40)   NOT NULL,
                                                        OCHIA         VARCHAR2 (40)   NOT NULL,
                                                        TNOTA_XINTE   VARCHAR2 (4000),
                                                        CALLE         INTEGER,
                                                        CUSER         VARCHAR2 (40),
                                                        DAGGI         DATE,
                                                        BSTAT_DINTE   VARCHAR2 (1),
                                                        OINTE_SORIG   VARCHAR2 (40),
                                                        TFILE_DINTE   VARCHAR2 (255),
                                                        NCONT_SCICL   INTEGER,
                                                        DREGI_DINTE   DATE,
                                                        CANAG_SPERS   VARCHAR2 (40),
                                                        CRISO_SPROD   VARCHAR2 (8),
                                                        CCATE_DINTE   VARCHAR2 (8),
                                                        DPIAN_SINIZ   DATE,
                                                        DPIAN_SFINE   DATE,
                                                        TNOTA_SLAVO   VARCHAR2 (4000),
                                                        BFORF         VARCHAR2 (1),
                                                        TNOTA_DNOTI   VARCHAR2 (500),
                                                        NSTAT_DINOL   INTEGER,
                                                        DINIZ_DINOL   DATE,
                                                        DFINE_DINOL   DATE,
                                                        BANNU_DINOL   VARCHAR2 (1),
                                                        BERRO_DINOL   VARCHAR2 (1),
                                                        TERRO_DINOL   VARCHAR2 (4000),
                                                        OELEN_DBMSX   INTEGER,
                                                        NPROG_IELEN_B INTEGER,
                                                        BFINE_DEDIT   VARCHAR2 (1)    DEFAULT N,
                                                        TNOTA_SINTE   VARCHAR (1000),
                                                        PRIMARY KEY (
                                                            CSOCI,
                                                            OELEN,
                                                            NPROG_IELEN
                                                        )
                                                    );";
                        EseguiComando(sqlcommand, cmd);

                        // Unique on CSOCI and OINTE, so rows with the same CSOCI cannot share an
                        // OINTE, and an insert that repeats the pair fails.
                        sqlcommand = @"CREATE UNIQUE INDEX A_MYASINTE_UD01 ON A_MYASINTE (
                                                            CSOCI,
                                                            OINTE
                                                        )";
                        EseguiComando(sqlcommand, cmd);

                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Drops A_MYASINCL and creates it again, empty, with ten REAL totals QVALO_STOTA_1 to 10
        /// under a three-column key.
        /// </summary>
        public static void CreateA_MYASINCL(IAmbiente Ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;
                        
                        string sqlcommand = string.Empty;

                        // Any rows in the old A_MYASINCL are lost here.
                        sqlcommand = @"DROP TABLE A_MYASINCL";
                        EseguiComando(sqlcommand, cmd);

                        sqlcommand = $@" CREATE TABLE A_MYASINCL (
                                                        CSOCI          VARCHAR2 (4)  NOT NULL,
                                                        OELEN          INTEGER       NOT NULL,
                                                        NPROG_IELEN    INTEGER       NOT NULL,
                                                        QVALO_STOTA_1  REAL,
                                                        QVALO_STOTA_2  REAL,
                                                        QVALO_STOTA_3  REAL,
                                                        QVALO_STOTA_4  REAL,
                                                        QVALO_STOTA_5  REAL,
                                                        QVALO_STOTA_6  REAL,
                                                        QVALO_STOTA_7  REAL,
                                                        QVALO_STOTA_8  REAL,
                                                        QVALO_STOTA_9  REAL,
                                                        QVALO_STOTA_10 REAL,
                                                        CUSER          VARCHAR2 (40),
                                                        DAGGI          DATE,
                                                        TNOTA          VARCHAR (255),
                                                        PRIMARY KEY (
                                                            CSOCI,
                                                            OELEN,
                                                            NPROG_IELEN
                                                        )
                                                    );
                                                    ";
                        EseguiComando(sqlcommand, cmd);

                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();

                }
            }
        }

        /// <summary>
        /// Drops A_MYASINMA and creates it again, empty, keyed on CSOCI, OELEN, NPROG_IELEN and
        /// NRIGA_DINTE, with an eight-column secondary index.
        /// </summary>
        public static void CreateA_MYASINMA(IAmbiente Ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;

                        sqlcommand = @"DROP TABLE A_MYASINMA";
                        EseguiComando(sqlcommand, cmd);

                        // OARTI is NOT NULL along with the key, so each row has to name an article
                        // code.
                        sqlcommand = $@" CREATE TABLE A_MYASINMA (
                                                        CSOCI       VARCHAR2 (4)   NOT NULL,
                                                        OELEN       INTEGER        NOT NULL,
                                                        NPROG_IELEN INTEGER        NOT NULL,
                                                        NRIGA_DINTE INTEGER        NOT NULL,
                                                        OARTI       VARCHAR2 (40)  NOT NULL,
                                                        CTIPO_DMAGA VARCHAR2 (4),
                                                        CMAGA       VARCHAR2 (8),
                                                        QMOMA       REAL,
                                                        BTIPO_DMATE VARCHAR2 (1),
                                                        AVALO_DMATE REAL,
                                                        CTIPO_DCDCX VARCHAR2 (8),
                                                        CCDCX       VARCHAR2 (24),
                                                        CALLE       INTEGER,
                                                        CUSER       VARCHAR2 (40),
                                                        DAGGI       DATE,
                                                        CTIPO_DLOTT VARCHAR2 (4),
                                                        CLOTT       VARCHAR2 (24),
                                                        CMATR       VARCHAR2 (24),
                                                        BGARA_DMATE VARCHAR2 (1),
                                                        BINTE_SESCL VARCHAR2 (1),
                                                        BFORF       VARCHAR2 (1),
                                                        TMATE       VARCHAR2 (255),
                                                        CCAUS_SSCAR VARCHAR2 (8),
                                                        YCALE_DSCAR INTEGER,
                                                        NPROT_DSCAR INTEGER,
                                                        CCAUS_SBOCL VARCHAR (8),
                                                        YCALE_DBOCL INTEGER,
                                                        NPROT_DBOCL INTEGER,
                                                        NRIGA_DBOCL INTEGER,
                                                        PRIMARY KEY (
                                                            CSOCI,
                                                            OELEN,
                                                            NPROG_IELEN,
                                                            NRIGA_DINTE
                                                        )
                                                    );";
                        EseguiComando(sqlcommand, cmd);

                        // Led by CSOCI and the four CCAUS_SBOCL, YCALE_DBOCL, NPROT_DBOCL and
                        // NRIGA_DBOCL columns, so lookups from those values back to A_MYASINMA
                        // rows can use it, and its tail repeats the primary key.
                        sqlcommand = $@"CREATE INDEX A_MYASINMA_UD01 ON A_MYASINMA (
                                                        CSOCI,
                                                        CCAUS_SBOCL,
                                                        YCALE_DBOCL,
                                                        NPROT_DBOCL,
                                                        NRIGA_DBOCL,
                                                        OELEN,
                                                        NPROG_IELEN,
                                                        NRIGA_DINTE
                                                    );
                                                    ";
                        EseguiComando(sqlcommand, cmd);

                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        public static void CreateA_MYASINOR(IAmbiente Ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;

                        sqlcommand = @"DROP TABLE A_MYASINOR";
                        EseguiComando(sqlcommand, cmd);

                        // Times such as FINTE, SINTE and the journey columns are declared DATE,
                        // and SQLite stores whatever value is inserted in them.
                        sqlcommand = $@" CREATE TABLE A_MYASINOR (
                                                    CSOCI       VARCHAR2 (4)   NOT NULL,
                                                    OELEN       INTEGER        NOT NULL,
                                                    NPROG_IELEN INTEGER        NOT NULL,
                                                    NRIGA_DINTE INTEGER        NOT NULL,
                                                    CTIPO_DCDCX VARCHAR2 (8),
                                                    CCDCX       VARCHAR2 (24),
                                                    FINTE       DATE,
                                                    SINTE       DATE,
                                                    HVIAG_XANDA REAL,
                                                    HVIAG_XRITO REAL,
                                                    TVIAG_XPART VARCHAR2 (50),
                                                    TVIAG_XARRI VARCHAR2 (50),
                                                    NCHIL_DVIAG INTEGER,
                                                    APREZ_DCHIL REAL,
                                                    AVIAG_XAUTO REAL,
                                                    AVIAG_XMATE REAL,
                                                    AVIAG_XVARI REAL,
                                                    BINTE_SNASC VARCHAR2 (1),
                                                    HINTE       REAL,
                                                    SVIAG_XANDA DATE,
                                                    FVIAG_XANDA DATE,
                                                    SVIAG_XRITO DATE,
                                                    FVIAG_XRITO DATE,
                                                    TNOTA_XINOR VARCHAR2 (255),
                                                    HPAUS       REAL,
                                                    BINTE_SESCL VARCHAR2 (1),
                                                    BFORF       VARCHAR2 (1),
                                                    HINTE_XCOST REAL,
                                                    HVIAG_XCOST REAL,
                                                    CUSER       VARCHAR2 (40),
                                                    DAGGI       DATE,
                                                    CALLE       INTEGER,
                                                    PRIMARY KEY (
                                                        CSOCI,
                                                        OELEN,
                                                        NPROG_IELEN,
                                                        NRIGA_DINTE
                                                    )
                                                )";
                        EseguiComando(sqlcommand, cmd);

                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Drops A_MYASCO03 and creates it again, empty, keyed on five columns including
        /// NPROG_DSPES and CTIPO_DSPES.
        /// </summary>
        public static void CreateA_MYASCO03(IAmbiente Ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;

                        sqlcommand = @"DROP TABLE A_MYASCO03";
                        EseguiComando(sqlcommand, cmd);

                        sqlcommand = $@" CREATE TABLE A_MYASCO03 (
                                        CSOCI         VARCHAR2 (4),
                                        OELEN         INTEGER        NOT NULL,
                                        NPROG_IELEN   INTEGER        NOT NULL,
                                        NPROG_DSPES   INTEGER,
                                        CTIPO_DSPES   VARCHAR2 (24),
                                        QSPES         REAL,
                                        CTARI_DSPES   VARCHAR2 (24),
                                        APREZ         REAL,
                                        AVALO         REAL,
                                        QSPES_DFATT   REAL,
                                        APREZ_DFATT   REAL,
                                        AVALO_DFATT   REAL,
                                        TNOTA         VARCHAR2 (255),
                                        CALLE         INTEGER,
                                        CUSER         VARCHAR2 (40),
                                        DAGGI         DATE,
                                        BFORF         VARCHAR (1),
                                        DINIZ_DINTE   DATE,
                                        DFINE_DINTE   DATE,
                                        BGRAT         VARCHAR (1),
                                        AVALO_DFORF   REAL,
                                        BESCL         VARCHAR (1),
                                        OARTI         VARCHAR (40),
                                        AIMPO_DSPES   REAL,
                                        HHVIA_XANDA_I DATETIME,
                                        HHVIA_XANDA_F DATETIME,
                                        HHLAV_DMATT_I DATETIME,
                                        HHLAV_DMATT_F DATETIME,
                                        HHLAV_DPOME_I DATETIME,
                                        HHLAV_DPOME_F DATETIME,
                                        HHVIA_XRITO_I DATETIME,
                                        HHVIA_XRITO_F DATETIME,
                                        TNOTA_DTRAG   VARCHAR (50),
                                        BRECO_DATTE   VARCHAR (1) default 'N',
                                        PRIMARY KEY (
                                            CSOCI,
                                            OELEN,
                                            NPROG_IELEN,
                                            NPROG_DSPES,
                                            CTIPO_DSPES
                                        )
                                    );
                                    ";
                        EseguiComando(sqlcommand, cmd);

                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        public static void AggiornaA_MYASINTE(IAmbiente Ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;


                        // LALLE_DFIRM is a BLOB column, and existing rows read NULL in it.
                        sqlcommand = @"ALTER TABLE A_MYASINTE ADD COLUMN LALLE_DFIRM BLOB";
                        EseguiComando(sqlcommand, cmd);

                        sqlcommand = @"ALTER TABLE A_MYASINTE ADD COLUMN CSTAT_DELAB VARCHAR2(4)";
                        EseguiComando(sqlcommand, cmd);


                        sqlcommand = @"ALTER TABLE A_MYASINTE ADD COLUMN CSTAT_DINTE VARCHAR2(4)";
                        EseguiComando(sqlcommand, cmd);

                    }
                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Adds BFORZ_SNETT to A_MYRIGDOC. A duplicate column is ignored.
        /// </summary>
        public static void Add_BFORZ_SNETT_A_MYRIGDOC(IAmbiente Ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;

                        sqlcommand = @"ALTER TABLE A_MYRIGDOC ADD COLUMN BFORZ_SNETT VARCHAR2(1)";
                        EseguiComando(sqlcommand, cmd);

                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Adds BRECO_DATTE, defaulting to 'N', to A_MYASCO03. Existing rows read 'N'.
        /// </summary>
        public static void Add_BRECO_DATTE_A_MYASCO03(IAmbiente Ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        // Interpolated string with no braces, so the SQL is used as written.
                        string sqlcommand = $@"ALTER TABLE A_MYASCO03 ADD COLUMN BRECO_DATTE VARCHAR2(1) DEFAULT 'N'";
                        EseguiComando(sqlcommand, cmd);

                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Adds BPREZ_SNETT_L to A_MYRIGDOC.
        /// </summary>
        public static void Add_BPREZ_SNETT_L_A_MYRIGDOC(IAmbiente Ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;

                        sqlcommand = @"ALTER TABLE A_MYRIGDOC ADD COLUMN BPREZ_SNETT_L VARCHAR2(1)";
                        EseguiComando(sqlcommand, cmd);

                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Despite the Create prefix, the only statement is a DROP of M_MYINDCLI. A missing table
        /// is ignored.
        /// </summary>
        public static void Create_M_MYINDCLI(IAmbiente Ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;

                        // This DROP is the whole schema change for step 1.40.0.0.
                        sqlcommand = @"DROP TABLE M_MYINDCLI";
                        EseguiComando(sqlcommand, cmd);
                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Adds NBUST as an INTEGER to A_MYINCASS. Existing rows read NULL.
        /// </summary>
        public static void Add_NBUST_A_MYINCASS(IAmbiente Ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;

                        sqlcommand = @"ALTER TABLE A_MYINCASS ADD COLUMN NBUST INTEGER";
                        EseguiComando(sqlcommand, cmd);

                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Adds forty text columns, TNOTA_SALFA_40 to TNOTA_SALFA_79, to A_MYTICKTE in a single
        /// command text. Their outcome comes back as one EseguiComando flag, which is ignored.
        /// </summary>
        private void Add_TNOTA_SALFA_XX_A_MYTICKTE(IAmbiente ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;

                        // The forty ALTER statements are separated by semicolons in one string, so
                        // all of them go through one ExecuteNonQuery call.
                        sqlcommand = @"ALTER TABLE A_MYTICKTE ADD COLUMN TNOTA_SALFA_40 VARCHAR2 (4000);
                                                             ALTER TABLE A_MYTICKTE ADD COLUMN TNOTA_SALFA_41 VARCHAR2 (4000);
                                                             ALTER TABLE A_MYTICKTE ADD COLUMN TNOTA_SALFA_42 VARCHAR2 (4000);
                                                             ALTER TABLE A_MYTICKTE ADD COLUMN TNOTA_SALFA_43 VARCHAR2 (4000);
                                                             ALTER TABLE A_MYTICKTE ADD COLUMN TNOTA_SALFA_44 VARCHAR2 (4000);
                                                             ALTER TABLE A_MYTICKTE ADD COLUMN TNOTA_SALFA_45 VARCHAR2 (4000);
                                                             ALTER TABLE A_MYTICKTE ADD COLUMN TNOTA_SALFA_46 VARCHAR2 (4000);
                                                             ALTER TABLE A_MYTICKTE ADD COLUMN TNOTA_SALFA_47 VARCHAR2 (4000);
                                                             ALTER TABLE A_MYTICKTE ADD COLUMN TNOTA_SALFA_48 VARCHAR2 (4000);
                                                             ALTER TABLE A_MYTICKTE ADD COLUMN TNOTA_SALFA_49 VARCHAR2 (4000);
                                                             ALTER TABLE A_MYTICKTE ADD COLUMN TNOTA_SALFA_50 VARCHAR2 (4000);
                                                             ALTER TABLE A_MYTICKTE ADD COLUMN TNOTA_SALFA_51 VARCHAR2 (4000);
                                                             ALTER TABLE A_MYTICKTE ADD COLUMN TNOTA_SALFA_52 VARCHAR2 (4000);
                                                             ALTER TABLE A_MYTICKTE ADD COLUMN TNOTA_SALFA_53 VARCHAR2 (4000);
                                                             ALTER TABLE A_MYTICKTE ADD COLUMN TNOTA_SALFA_54 VARCHAR2 (4000);
                                                             ALTER TABLE A_MYTICKTE ADD COLUMN TNOTA_SALFA_55 VARCHAR2 (4000);
                                                             ALTER TABLE A_MYTICKTE ADD COLUMN TNOTA_SALFA_56 VARCHAR2 (4000);
                                                             ALTER TABLE A_MYTICKTE ADD COLUMN TNOTA_SALFA_57 VARCHAR2 (4000);
                                                             ALTER TABLE A_MYTICKTE ADD COLUMN TNOTA_SALFA_58 VARCHAR2 (4000);
                                                             ALTER TABLE A_MYTICKTE ADD COLUMN TNOTA_SALFA_59 VARCHAR2 (4000);
                                                             ALTER TABLE A_MYTICKTE ADD COLUMN TNOTA_SALFA_60 VARCHAR2 (4000);
                                                             ALTER TABLE A_MYTICKTE ADD COLUMN TNOTA_SALFA_61 VARCHAR2 (4000);
                                                             ALTER TABLE A_MYTICKTE ADD COLUMN TNOTA_SALFA_62 VARCHAR2 (4000);
                                                             ALTER TABLE A_MYTICKTE ADD COLUMN TNOTA_SALFA_63 VARCHAR2 (4000);
                                                             ALTER TABLE A_MYTICKTE ADD COLUMN TNOTA_SALFA_64 VARCHAR2 (4000);
                                                             ALTER TABLE A_MYTICKTE ADD COLUMN TNOTA_SALFA_65 VARCHAR2 (4000);
                                                             ALTER TABLE A_MYTICKTE ADD COLUMN TNOTA_SALFA_66 VARCHAR2 (4000);
                                                             ALTER TABLE A_MYTICKTE ADD COLUMN TNOTA_SALFA_67 VARCHAR2 (4000);
                                                             ALTER TABLE A_MYTICKTE ADD COLUMN TNOTA_SALFA_68 VARCHAR2 (4000);
                                                             ALTER TABLE A_MYTICKTE ADD COLUMN TNOTA_SALFA_69 VARCHAR2 (4000);
                                                             ALTER TABLE A_MYTICKTE ADD COLUMN TNOTA_SALFA_70 VARCHAR2 (4000);
                                                             ALTER TABLE A_MYTICKTE ADD COLUMN TNOTA_SALFA_71 VARCHAR2 (4000);
                                                             ALTER TABLE A_MYTICKTE ADD COLUMN TNOTA_SALFA_72 VARCHAR2 (4000);
                                                             ALTER TABLE A_MYTICKTE ADD COLUMN TNOTA_SALFA_73 VARCHAR2 (4000);
                                                             ALTER TABLE A_MYTICKTE ADD COLUMN TNOTA_SALFA_74 VARCHAR2 (4000);
                                                             ALTER TABLE A_MYTICKTE ADD COLUMN TNOTA_SALFA_75 VARCHAR2 (4000);
                                                             ALTER TABLE A_MYTICKTE ADD COLUMN TNOTA_SALFA_76 VARCHAR2 (4000);
                                                             ALTER TABLE A_MYTICKTE ADD COLUMN TNOTA_SALFA_77 VARCHAR2 (4000);
                                                             ALTER TABLE A_MYTICKTE ADD COLUMN TNOTA_SALFA_78 VARCHAR2 (4000);
                                                             ALTER TABLE A_MYTICKTE ADD COLUMN TNOTA_SALFA_79 VARCHAR2 (4000);";

                        EseguiComando(sqlcommand, cmd);

                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Adds TNOTA_DPAGA as VARCHAR(50) to A_MYTESDOC.
        /// </summary>
        private void Add_TNOTA_DPAGA_A_MYTESDOC(IAmbiente ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;

                        sqlcommand = @"ALTER TABLE A_MYTESDOC ADD COLUMN TNOTA_DPAGA VARCHAR(50)";
                        EseguiComando(sqlcommand, cmd);

                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Adds CCANA_DPROV as VARCHAR(20) to A_MYTESDOC.
        /// </summary>
        private void Add_CCANA_DPROV_A_MYTESDOC(IAmbiente ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;

                        sqlcommand = @"ALTER TABLE A_MYTESDOC ADD COLUMN CCANA_DPROV VARCHAR(20)";
                        EseguiComando(sqlcommand, cmd);

                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Adds CSOCI and ENTITY_ID to MYLOGEVE in MYMB_LOG01, sending both ALTERs in one command
        /// text.
        /// </summary>
        private void Add_ENTITY_ID_To_MYLOGEVE(IAmbiente ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_LOG01.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;

                        // Both statements go through one EseguiComando call, so their outcome is a
                        // single flag, which this method ignores.
                        sqlcommand = $@" ALTER TABLE MYLOGEVE ADD COLUMN CSOCI VARCHAR2 (4);
                                                    ALTER TABLE MYLOGEVE ADD COLUMN ENTITY_ID VARCHAR2 (250);";
                        EseguiComando(sqlcommand, cmd);

                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Rebuilds A_MYASINTE with its later columns in the definition. It renames the old table
        /// aside, creates the new one, copies every column by name, drops the scratch table and
        /// creates the unique index again.
        /// </summary>
        public static void AggiornaI_MYASINTE(IAmbiente Ambiente)
        {
            using (SqliteConnection cn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(Ambiente.SQLiteConnectionString, "MYMB_DOC02.s3db")))
            {
                cn.Open();
                try
                {
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(cn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;

                    
                        string sqlcommand = string.Empty;


                        // Clears a scratch table left by any earlier rebuild so that the rename
                        // below can use the name.
                        sqlcommand = @"DROP TABLE sqlitestudio_temp_table";
                        EseguiComando(sqlcommand, cmd);

                        // The unique index A_MYASINTE_UD01 moves with the renamed table and keeps
                        // its name.
                        sqlcommand = @"ALTER TABLE A_MYASINTE RENAME TO sqlitestudio_temp_table";
                        EseguiComando(sqlcommand, cmd);

                        sqlcommand = @" CREATE TABLE A_MYASINTE (  CSOCI         VARCHAR2 (4)    NOT NULL,
                                                                                        OELEN         INTEGER         NOT NULL,
                                                                                        NPROG_IELEN   INTEGER         NOT NULL,
                                                                                        OINTE         VARCHAR2 (40)   NOT NULL,
                                                                                        OCHIA         VARCHAR2 (40)   NOT NULL,
                                                                                        TNOTA_XINTE   VARCHAR2 (4000),
                                                                                        CALLE         INTEGER,
                                                                                        CUSER         VARCHAR2 (40),
                                                                                        DAGGI         DATE,
                                                                                        BSTAT_DINTE   VARCHAR2 (1),
                                                                                        OINTE_SORIG   VARCHAR2 (40),
                                                                                        TFILE_DINTE   VARCHAR2 (255),
                                                                                        NCONT_SCICL   INTEGER,
                                                                                        DREGI_DINTE   DATE,
                                                                                        CANAG_SPERS   VARCHAR2 (40),
                                                                                        CRISO_SPROD   VARCHAR2 (8),
                                                                                        CCATE_DINTE   VARCHAR2 (8),
                                                                                        DPIAN_SINIZ   DATE,
                                                                                        DPIAN_SFINE   DATE,
                                                                                        TNOTA_SLAVO   VARCHAR2 (4000),
                                                                                        BFORF         VARCHAR2 (1),
                                                                                        TNOTA_DNOTI   VARCHAR2 (500),
                                                                                        NSTAT_DINOL   INTEGER,
                                                                                        DINIZ_DINOL   DATE,
                                                                                        DFINE_DINOL   DATE,
                                                                                        BANNU_DINOL   VARCHAR2 (1),
                                                                                        BERRO_DINOL   VARCHAR2 (1),
                                                                                        TERRO_DINOL   VARCHAR2 (4000),
                                                                                        OELEN_DBMSX   INTEGER,
                                                                                        NPROG_IELEN_B INTEGER,
                                                                                        BFINE_DEDIT   VARCHAR2 (1)    DEFAULT N,
                                                                                        TNOTA_SINTE   VARCHAR (4000),
                                                                                        CSTAT_DINTE   VARCHAR (4),
                                                                                        CSTAT_DELAB   VARCHAR (4),
                                                                                        LALLE_DFIRM   BLOB,
                                                                                        BFERM_DMACC   VARCHAR2 (1),
                                                                                        PRIMARY KEY (
                                                                                            CSOCI,
                                                                                            OELEN,
                                                                                            NPROG_IELEN
                                                                                        )
                                                                                    )";
                        // A true return means the new table could not be created, so the old one
                        // is renamed back and keeps its rows and its index.
                        if (EseguiComando(sqlcommand, cmd))
                        {
                            sqlcommand = @"ALTER TABLE sqlitestudio_temp_table RENAME TO A_MYASINTE";
                            EseguiComando(sqlcommand, cmd);
                        }
                        else
                        {
                            // BFERM_DMACC is in the copy list, so values held by the 1.52 column
                            // are carried across.
                            sqlcommand = @"INSERT INTO A_MYASINTE (  CSOCI,
                                                                                           OELEN,
                                                                                           NPROG_IELEN,
                                                                                           OINTE,
                                                                                           OCHIA,
                                                                                           TNOTA_XINTE,
                                                                                           CALLE,
                                                                                           CUSER,
                                                                                           DAGGI,
                                                                                           BSTAT_DINTE,
                                                                                           OINTE_SORIG,
                                                                                           TFILE_DINTE,
                                                                                           NCONT_SCICL,
                                                                                           DREGI_DINTE,
                                                                                           CANAG_SPERS,
                                                                                           CRISO_SPROD,
                                                                                           CCATE_DINTE,
                                                                                           DPIAN_SINIZ,
                                                                                           DPIAN_SFINE,
                                                                                           TNOTA_SLAVO,
                                                                                           BFORF,
                                                                                           TNOTA_DNOTI,
                                                                                           NSTAT_DINOL,
                                                                                           DINIZ_DINOL,
                                                                                           DFINE_DINOL,
                                                                                           BANNU_DINOL,
                                                                                           BERRO_DINOL,
                                                                                           TERRO_DINOL,
                                                                                           OELEN_DBMSX,
                                                                                           NPROG_IELEN_B,
                                                                                           BFINE_DEDIT,
                                                                                           TNOTA_SINTE,
                                                                                           CSTAT_DINTE,
                                                                                           CSTAT_DELAB,
                                                                                           LALLE_DFIRM,
                                                                                           BFERM_DMACC
                                                                                       )
                                                                                       SELECT CSOCI,
                                                                                              OELEN,
                                                                                              NPROG_IELEN,
                                                                                              OINTE,
                                                                                              OCHIA,
                                                                                              TNOTA_XINTE,
                                                                                              CALLE,
                                                                                              CUSER,
                                                                                              DAGGI,
                                                                                              BSTAT_DINTE,
                                                                                              OINTE_SORIG,
                                                                                              TFILE_DINTE,
                                                                                              NCONT_SCICL,
                                                                                              DREGI_DINTE,
                                                                                              CANAG_SPERS,
                                                                                              CRISO_SPROD,
                                                                                              CCATE_DINTE,
                                                                                              DPIAN_SINIZ,
                                                                                              DPIAN_SFINE,
                                                                                              TNOTA_SLAVO,
                                                                                              BFORF,
                                                                                              TNOTA_DNOTI,
                                                                                              NSTAT_DINOL,
                                                                                              DINIZ_DINOL,
                                                                                              DFINE_DINOL,
                                                                                              BANNU_DINOL,
                                                                                              BERRO_DINOL,
                                                                                              TERRO_DINOL,
                                                                                              OELEN_DBMSX,
                                                                                              NPROG_IELEN_B,
                                                                                              BFINE_DEDIT,
                                                                                              TNOTA_SINTE,
                                                                                              CSTAT_DINTE,
                                                                                              CSTAT_DELAB,
                                                                                              LALLE_DFIRM,
                                                                                              BFERM_DMACC
                                                                                         FROM sqlitestudio_temp_table;";

                            EseguiComando(sqlcommand, cmd);
                        }

                        // Dropping the scratch table also drops the index that moved with it,
                        // which frees the name A_MYASINTE_UD01.
                        sqlcommand = @"DROP TABLE sqlitestudio_temp_table";
                        EseguiComando(sqlcommand, cmd);

                        // Created only after that drop: issued earlier, it would fail because the
                        // scratch table's index still held the name. After a rename back, the
                        // index already exists and this CREATE fails quietly.
                        sqlcommand = @"CREATE UNIQUE INDEX A_MYASINTE_UD01 ON A_MYASINTE (CSOCI, OINTE)";
                        EseguiComando(sqlcommand, cmd);

                    }

                }
                finally
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }
    }
}
