/*
 * Business operations on bills of materials for mixes and on the articles they use. They read,
 * insert, update and delete bill headers and their component links, copy one layer of a mix into
 * another, load recipe articles, resolve articles from barcodes and build code/description lists.
 * Every method is static and takes the environment, whose ArticoloDAL, ParametriDAL and UtilityDAL
 * do all the reading and writing, so the methods share no state of their own. A component link
 * keeps the layer code in TNotaLegame1, the layer percentage in NNotaLegame1 and the percentage
 * within the layer in NNotaLegame2, and the layer methods group and copy rows by that code.
 * Barcode lookup goes from the raw string to a Barcode record, optionally retried on cleaned
 * strings, and then to the article it names.
 */
using Login.BraneLio.Entity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Login.BraneLio.BLL
{
    public partial class GestioneArticolo
    {
        /// <summary>
        /// Copiare lo strato di una mescola e trasformarlo in un'altro strato di un'altra mescola.
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="db"></param>
        /// <param name="stratoDiPartenza"></param>
        /// <param name="codiceStratoDiArrivvo"></param>
        /// <returns></returns>
        public static List<LegameFiglioPadreInDistintaBase> CopiaStratoDiUnaMescola(Interface.IAmbiente Ambiente, DistintaBase db, KeyValuePair<string,decimal> stratoDiPartenza, string codiceStratoDiArrivvo)
        {

            // The layers of the target bill, as code/percentage pairs, are read only to find out
            // whether the destination layer code is already in use.
            List<KeyValuePair<string,decimal>> listaStrati = GestioneArticolo.GetListaStratiFromCodiceInternoPadre(Ambiente, db.CodiceInternoArticoloPadre, db.Ndiba, db.IsArticoloDaAnagraficaProvvisori, db.IsDaAnagraficaProvvisori);
            // When the destination layer already exists, it is removed first, so the copy replaces
            // its rows instead of adding to them.
            if (listaStrati != null && listaStrati.Where(x => x.Key == codiceStratoDiArrivvo).Count() > 0)
            {
                EliminaStratoDiUnaMescola(Ambiente, db, codiceStratoDiArrivvo);
            }

            List<LegameFiglioPadreInDistintaBase> listaLegameFiglioPadre = new List<LegameFiglioPadreInDistintaBase>();

            // This overload also fills TipologiaArticolo on each component. The rows are read from
            // the same bill, identified by db.Ndiba, that the copies are written into.
            foreach (LegameFiglioPadreInDistintaBase leg in GestioneArticolo.GetListaComponentiFromStrato(Ambiente, db.CodiceInternoArticoloPadre, db.Ndiba, stratoDiPartenza.Key,db.IsArticoloDaAnagraficaProvvisori, db.IsDaAnagraficaProvvisori))
            {
                // Each source link is retagged in place: it keeps its child article and its
                // percentage within the layer (NNotaLegame2), takes the destination layer code,
                // and takes the source layer percentage. For example, copying layer "A" at 40 into
                // "B" gives one new row per component of A, with note "B" and layer value 40.
                leg.Ndiba=db.Ndiba ;
                leg.DescrizioneDistintaBase=db.DescrizioneDistintaBase;
                leg.IsDistintaDaAnagraficaProvvisori=true;
                leg.TNotaLegame1 = codiceStratoDiArrivvo;
                leg.NNotaLegame1 = stratoDiPartenza.Value;
                listaLegameFiglioPadre.Add(leg);
            }

            DateTime dataInizioValidita = new DateTime(1900,1,1);
            DateTime dataFineValidita = new DateTime(3900,1,1);

            foreach (LegameFiglioPadreInDistintaBase leg in  listaLegameFiglioPadre)
            {
                // The rows are inserted only after all of them have been retagged. The value
                // returned by the insert is stored as the link position, so the returned list
                // reflects the saved rows.
                leg.IdPosizioneLegame =GestioneArticolo.InsertLegameInDistintaBase(Ambiente, leg);
            }
            return listaLegameFiglioPadre;
        }




        /// <summary>
        /// Inserisce una distintaBase con i parametri passati.
        /// Se db.Ndiba e' 0 lo valorizza con il massimo esistente + 1.
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="db"></param>
        public static int InsertDistintaBase(Interface.IAmbiente Ambiente, DistintaBase db)
        {
            // A zero Ndiba means no number has been chosen yet, so the next free number for this
            // parent and these provisional flags is taken. For example, if the highest existing
            // number is 3, the new bill gets 4.
            if(db.Ndiba == 0 )
            {
                db.Ndiba = Ambiente.ArticoloDAL.GetMaxIdDistintaBase(db.CodiceInternoArticoloPadre, db.IsArticoloDaAnagraficaProvvisori, db.IsDaAnagraficaProvvisori);
                db.Ndiba = db.Ndiba + 1;
            }
            // A nonzero Ndiba supplied by the caller is inserted as given. The number actually
            // used is returned, so callers that passed 0 learn the assigned value.
            Ambiente.ArticoloDAL.InsertDistintaBase(db);
            return db.Ndiba;
        }

        public static void UpdateDistintaBase(Interface.IAmbiente Ambiente, DistintaBase db)
        {
            Ambiente.ArticoloDAL.UpdateDistintaBase(db);
        }

        public static int InsertOrUpdateDistintaBase(Interface.IAmbiente Ambiente, DistintaBase db)
        {
            bool InsertFlag = false;
            // Starts from the caller's number. It changes only when an insert with Ndiba 0 assigns
            // a new one.
            int IdDistintaBase = db.Ndiba;
            if (db.Ndiba == 0)
            {
                InsertFlag = true;
            }
            else
            {
                // A nonzero number that has no matching header for this parent and these flags is
                // treated as new, and it is inserted under that same number.
                if (Ambiente.ArticoloDAL.GetListaDistinteBaseXCodiceInternoArticoloPadre(db.CodiceInternoArticoloPadre,db.IsArticoloDaAnagraficaProvvisori, db.IsDaAnagraficaProvvisori,db.Ndiba).FirstOrDefault() == null)
                {
                    InsertFlag = true;
                }
            }
            if (InsertFlag)
            {
                IdDistintaBase = InsertDistintaBase(Ambiente, db);
            }
            else
            {
                // The update path returns the caller's Ndiba unchanged.
                GestioneArticolo.UpdateDistintaBase(Ambiente, db);
            }
            return IdDistintaBase;
        }


        public static void DeleteDistintaBase(Interface.IAmbiente Ambiente,string CodiceInternoArticoloPadre, bool IsArticoloDaAnagraficaProvvisori,int NrDistintaBase,bool IsDistintaDaAnagraficaProvvisori)
        {
            // The component links of the bill are deleted before the header row they belong to.
            Ambiente.ArticoloDAL.DeleteLegamiDistintaBase(CodiceInternoArticoloPadre, IsArticoloDaAnagraficaProvvisori, NrDistintaBase,  IsDistintaDaAnagraficaProvvisori, null);
            Ambiente.ArticoloDAL.DeleteDistintaBase(CodiceInternoArticoloPadre, IsArticoloDaAnagraficaProvvisori, NrDistintaBase, IsDistintaDaAnagraficaProvvisori);
        }



        public static void DeleteArticoloRicetta(Interface.IAmbiente Ambiente, string CodiceInternoArticoloPadre, bool IsArticoloDaAnagraficaProvvisori)
        {
            // Only bills read with the provisional-bill flag set to true are collected here. If
            // the list is null or empty, nothing is deleted, not even the article.
            List<DistintaBase> lista = Ambiente.ArticoloDAL.GetListaDistinteBaseXCodiceInternoArticoloPadre(CodiceInternoArticoloPadre, IsArticoloDaAnagraficaProvvisori, true, null);
            if(lista!=null && lista.Count>0)
            {
                foreach (DistintaBase db in lista)
                {
                    // Each bill is removed together with its links through DeleteDistintaBase,
                    // always with the provisional-bill flag.
                    DeleteDistintaBase(Ambiente, CodiceInternoArticoloPadre, IsArticoloDaAnagraficaProvvisori, db.Ndiba, true);
                    // The article itself is deleted only when it comes from the provisional
                    // registry. The call sits inside the loop, so it runs once for each bill
                    // found.
                    if (IsArticoloDaAnagraficaProvvisori)
                    {
                        GestioneArticolo.DeleteArticolo(Ambiente, CodiceInternoArticoloPadre, IsArticoloDaAnagraficaProvvisori);
                    }
                }
            }
        }


        public static List<LegameFiglioPadreInDistintaBase> GetListaComponentiFromStrato(Interface.IAmbiente Ambiente, string CodiceInternoPadre, int IdDistintaBase, string NotaLegame, bool IsArticoloDaAnagraficaProvvisori, bool IsDistintaDaAnagraficaProvvisori)
        {
            List< LegameFiglioPadreInDistintaBase> lista = new List<LegameFiglioPadreInDistintaBase>();

            // The list created above is replaced by the data layer's result, which is filtered by
            // the layer note given in NotaLegame.
            lista= Ambiente.ArticoloDAL.GetListaComponentiFromStrato(CodiceInternoPadre, IdDistintaBase, NotaLegame, IsArticoloDaAnagraficaProvvisori, IsDistintaDaAnagraficaProvvisori);

            // One article lookup per component. The type stays unset when the child's internal
            // code matches no article.
            foreach (LegameFiglioPadreInDistintaBase leg in lista)
            {
                Articolo art = Ambiente.ArticoloDAL.GetArticoloFromCodiceInterno(leg.CodiceInternoArticoloFiglio);
                if (art != null)
                {
                    leg.TipologiaArticolo = art.CodiceTipoArticolo;
                }
            }
            return lista;
        }

        /// <summary>
        /// Ritorna lista strati con percentuale in %
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="CodiceInternoPadre"></param>
        /// <param name="IdDistintaBase"></param>
        /// <returns></returns>
        public static List<KeyValuePair<string, decimal>> GetListaStratiFromCodiceInternoPadre(Interface.IAmbiente Ambiente, string CodiceInternoPadre, int IdDistintaBase, bool IsArticoloDaAnagraficaProvvisori, bool IsDistintaDaAnagraficaProvvisori)
        {
            return Ambiente.ArticoloDAL.GetListaStratiFromCodiceInternoPadre(CodiceInternoPadre, IdDistintaBase, IsArticoloDaAnagraficaProvvisori, IsDistintaDaAnagraficaProvvisori);
        }


        public static List<LegameFiglioPadreInDistintaBase> GetListaComponentiFromStrato(Interface.IAmbiente Ambiente, string CodiceInternoPadre, int IdDistintaBase, bool IsArticoloDaAnagraficaProvvisori, bool IsDistintaDaAnagraficaProvvisori)
        {
            // Same query as the overload above, but with null as the layer note and without
            // filling the article type of the components.
            return Ambiente.ArticoloDAL.GetListaComponentiFromStrato(CodiceInternoPadre, IdDistintaBase, null, IsArticoloDaAnagraficaProvvisori, IsDistintaDaAnagraficaProvvisori);
        }

        public static LegameFiglioPadreInDistintaBase GetLegameFiglioPadreInDistintaBase(Interface.IAmbiente Ambiente, string CodiceInternoPadre, int IdDistintaBase,bool IsArticoloDaAnagraficaProvvisori,bool IsDistintaDaAnagraficaProvvisori, int IdPosizioneLegame)
        {
            // Reads the components with a null layer note and keeps the first with the requested
            // position. Returns null when no link has that position.
            return Ambiente.ArticoloDAL.GetListaComponentiFromStrato(CodiceInternoPadre, IdDistintaBase, null, IsArticoloDaAnagraficaProvvisori, IsDistintaDaAnagraficaProvvisori).Where(x => x.IdPosizioneLegame == IdPosizioneLegame).FirstOrDefault();
        }

        public static int InsertComponenteInDistintaBase(Interface.IAmbiente Ambiente, string CodiceInternoPadre,bool IsArticoloDaAnagraficaProvvisori, int IdDistintaBase, string NotaLegame,  decimal PercentualeStrato, string CodiceInternoFiglio, decimal PercentualeNelloStrato,DateTime dataInizioValidita, DateTime dataFineValidita)
        {
            // Builds a fresh link whose bill is always marked provisional. Position 0 is passed to
            // the insert, and the value it returns is what the caller receives.
            LegameFiglioPadreInDistintaBase comp = new LegameFiglioPadreInDistintaBase();
            comp.CodiceInternoArticoloPadre = CodiceInternoPadre;
            comp.IsArticoloDaAnagraficaProvvisori = IsArticoloDaAnagraficaProvvisori;
            comp.Ndiba = IdDistintaBase;
            comp.CodiceInternoArticoloFiglio = CodiceInternoFiglio;
            comp.IsDistintaDaAnagraficaProvvisori = true;
            comp.IdPosizioneLegame = 0;
            comp.TNotaLegame1 = NotaLegame;
            comp.NNotaLegame2 = PercentualeNelloStrato;
            comp.DataInizioUtilizzo = dataInizioValidita;
            comp.DataFineUtilizzo = dataFineValidita;
            // The layer percentage goes to NNotaLegame1 and the share within the layer to
            // NNotaLegame2, the same fields CopiaStratoDiUnaMescola reads and writes.
            comp.NNotaLegame1 = PercentualeStrato;


            return InsertLegameInDistintaBase(Ambiente, comp);
        }







        public static List<Articolo> GetListaArticoliRicetta(Login.BraneLio.Interface.IAmbiente Ambiente)
        {
            // The article type must equal the recipe type code configured in the parameters. This
            // one filter is shared by both queries below.
            ParametroRicercaStringa par = new ParametroRicercaStringa(Ambiente.ParametriDAL.GetCodiceTipologiaArticoloRicetta, TipoRicercaStringa.Uguale);
            List<Articolo> listaRicette = Ambiente.ArticoloDAL.GetListaArticolo(true, null, null, null, null, null, null, null, null, null, null, par, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, false, null, null, null, false, false, null, null, null);

            if(listaRicette==null)
            {
                listaRicette = new List<Articolo>();
            }

            // This query differs from the first in one boolean argument only, false above and true
            // here. Its rows are appended after those of the first query.
            List<Articolo> listaRicetteProvvisorie = Ambiente.ArticoloDAL.GetListaArticolo(true, null, null, null, null, null, null, null, null, null, null, par, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, false, null, null, null, true, false, null, null, null);

            listaRicette.AddRange(listaRicetteProvvisorie);

            return listaRicette;
        }


        public static Articolo GetNuovoArticoloXNuovaRicetta(Login.BraneLio.Interface.IAmbiente Ambiente)
        {
            Articolo art = null;
            string CodiceArticoloPrototipo = Ambiente.ParametriDAL.CodiceArticoloPrototipoXRicette;
            // With no prototype code configured, or when no article has that code, null is
            // returned.
            if (! string.IsNullOrWhiteSpace(CodiceArticoloPrototipo))
            {
                art = Ambiente.ArticoloDAL.GetArticoloFromCodice(CodiceArticoloPrototipo);

                // The prototype is turned into a new draft: it gets a fresh internal code from the
                // numerator, is marked provisional and loses its external code. A prototype
                // without a valued internal code is returned as read.
                if (art != null && Login.BraneLio.Entity.Utility.IsCodiceValorizzato(art.CodiceInterno))
                {
                    art.CodiceInterno = Ambiente.UtilityDAL.GetNumeratoreNextVal("OARTI").ToString();
                    art.IsArticoloDaAnagraficaProvvisori = true;
                    art.Codice = string.Empty;
                }
            }
            return art;
        }

        /// <summary>
        /// Se flagwsgest false legge anche le distinte base dalla tabella della distinta base definitiva.
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="CodiceInternoPadre"></param>
        /// <param name="IsArticoloDaAnagraficaProvvisori"></param>
        /// <returns></returns>
        public static List<DistintaBase> GetListaDistinteBaseFromCodiceInternoPadre(Login.BraneLio.Interface.IAmbiente Ambiente, string CodiceInternoPadre,bool IsArticoloDaAnagraficaProvvisori, bool? IsDistintaDaAnagraficaProvvisori = null)
        {
            List<DistintaBase> lista =null;
            
            // The provisional bill table is read when the flag is null or true.
            if (IsDistintaDaAnagraficaProvvisori==null || IsDistintaDaAnagraficaProvvisori.Value)
            {
                lista = Ambiente.ArticoloDAL.GetListaDistinteBaseFromCodiceInternoPadre(CodiceInternoPadre, IsArticoloDaAnagraficaProvvisori,true);
            }
            if(lista==null)
            {
                lista = new List<DistintaBase>();
            }

            // The second table is read only for articles not from the provisional registry, and
            // only when the flag is null or false. So a provisional article asked for with flag
            // false yields an empty list.
            if (IsArticoloDaAnagraficaProvvisori==false)
            {
                if(IsDistintaDaAnagraficaProvvisori==null || IsDistintaDaAnagraficaProvvisori.Value==false)
                {
                    List<DistintaBase> listaDistinte = Ambiente.ArticoloDAL.GetListaDistinteBaseFromCodiceInternoPadre(CodiceInternoPadre, IsArticoloDaAnagraficaProvvisori, false);
                    lista.AddRange(listaDistinte);
                }
            }

            // Every bill then gets its unit cost from CalcolaTotaliMescola. The mix weight it also
            // returns is discarded.
            foreach(DistintaBase d in lista)
            {
                decimal costoUnitario = 0;
                decimal pesoMescola = 0; 
                Login.BraneLio.BLL.GestioneArticolo.CalcolaTotaliMescola(Ambiente, d, ref costoUnitario, ref pesoMescola);
                d.CostoUnitario = costoUnitario;
            }

            return lista;
        }


        public static Costo GetCostoArticolo_jolli(Interface.IAmbiente Ambiente, string CodiceArticoloInterno)
        {
            Costo valore = new Costo();
            // The cost is read with a fixed cost code, the current year as text and the fixed
            // value "12". The Costo created above is not what is returned.
            return Ambiente.ArticoloDAL.GetCostoArticolo(CodiceArticoloInterno, "CSMP", DateTime.Now.Year.ToString(), "12");
        }

        /// <summary>
        /// Get codiceinterno articolo da parser barcode stringa passata
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="StringaBarcode"></param>
        /// <returns></returns>
        public static Barcode GetCodiceInternoArticoloFromBarcode(Interface.IAmbiente Ambiente, string StringaBarcode)
        {
            Barcode bar = Ambiente.ArticoloDAL.GetBarcode(StringaBarcode);
            // The size code is filled in only when the barcode was found and carries no size code
            // of its own.
            if (bar != null && !Utility.IsCodiceValorizzato(bar.CodiceTaglia))
            {
                // An alternative size id of zero means there is nothing to map. Otherwise the code
                // of the first size with that alternative id is used, and it becomes null when no
                // size matches.
                if (bar.IdTagliaAlternativo != 0)
                {
                    int id = bar.IdTagliaAlternativo;
                    bar.CodiceTaglia = Ambiente.ArticoloDAL.GetListaTaglie().Where(x => x.IdTagliaAlternativo == id).Select(y => y.Codice).FirstOrDefault();
                }
            }
            return bar;
        }

        public static Articolo GetArticoloFromBarcode(Interface.IAmbiente Ambiente, string StringaBarcode, out Barcode BarcodeLetto)
        {
            Articolo articolo = null;
            BarcodeLetto = null;
            BarcodeLetto=GetCodiceInternoArticoloFromBarcode(Ambiente, StringaBarcode);
            // Unlike the overload below, this version neither cleans the string nor checks
            // IsEsclusoDaRicerca, so an excluded article is still returned.
            if (BarcodeLetto != null && Utility.IsCodiceValorizzato(BarcodeLetto.CodiceInternoArticolo))
            {
                articolo = Ambiente.ArticoloDAL.GetArticoloFromCodiceInterno(BarcodeLetto.CodiceInternoArticolo);
            }
            return articolo;
        }

        /// <summary>
        /// Metodo consente di estrarre dai paramentri del Barcode il CodiceInterno per la successiva ricerca
        /// dell'articolo
        /// </summary>
        /// <param name="Ambiente">Ambiente locale/remoto dal quale tirare la query</param>
        /// <param name="StringaBarcode">Barcode da pulire e parsare</param>
        /// <param name="IsLetturaConPuliziaCampi">true porta avanti la pulizia della stringa alla ricerca del articolo, false non pulisce la stringa</param>
        /// <param name="BarcodeLetto">Struttura dati di ritorno, gia' parsata</param>
        /// <returns>Articolo trovato, null se non trovato o escluso dalla ricerca</returns>

        public static Articolo GetArticoloFromBarcode(Login.BraneLio.Interface.IAmbiente Ambiente, string StringaBarcode, bool IsLetturaConPuliziaCampi, out Barcode BarcodeLetto)
        {
            Articolo articolo = null;
            bool flagTrovato = false;
            string stringaBarcodePulita = StringaBarcode;

            // The first lookup always uses the string exactly as received.
            BarcodeLetto = GetCodiceInternoArticoloFromBarcode(Ambiente, stringaBarcodePulita);

            if (BarcodeLetto != null && Utility.IsCodiceValorizzato(BarcodeLetto.CodiceInternoArticolo))
            {
                flagTrovato = true;
            }
            // The cleaning attempts run only when asked for, and each one runs only if the
            // previous lookups failed.
            if (IsLetturaConPuliziaCampi)
            {
                // Tentativo 1: Trim
                if (flagTrovato == false)
                {
                    // The first retry removes leading and trailing white space. For example, "
                    // 8012 " is looked up as "8012".
                    stringaBarcodePulita = stringaBarcodePulita.Trim();
                    BarcodeLetto = GetCodiceInternoArticoloFromBarcode(Ambiente, stringaBarcodePulita);
                    if (BarcodeLetto != null && Utility.IsCodiceValorizzato(BarcodeLetto.CodiceInternoArticolo))
                    {
                        flagTrovato = true;
                    }
                }
                // Tentativo 2: Sostituzione caratteri non a caso.
                if (flagTrovato == false)
                {
                    // The character class matches every '.', '+' and '$'. For example, " 80.12+ "
                    // is trimmed and then becomes "8012".
                    string strRegex = @"[\.+$]";
                    stringaBarcodePulita = stringaBarcodePulita.Trim();
                    stringaBarcodePulita = Regex.Replace(stringaBarcodePulita, strRegex, "");
                    // BarcodeLetto always holds the result of the last lookup tried, even when
                    // that lookup found nothing.
                    BarcodeLetto = GetCodiceInternoArticoloFromBarcode(Ambiente, stringaBarcodePulita);
                    if (BarcodeLetto != null && Utility.IsCodiceValorizzato(BarcodeLetto.CodiceInternoArticolo))
                    {
                        flagTrovato = true;
                    }
                }

            }
            if (flagTrovato)
            {
                // The article is read with the internal code from whichever attempt succeeded.
                articolo = Ambiente.ArticoloDAL.GetArticoloFromCodiceInterno(BarcodeLetto.CodiceInternoArticolo);
            }

            //Dato letto, verifico se articolo e' escluso
            if (articolo != null && articolo.IsEsclusoDaRicerca)
            {
                // An article marked as excluded from search is hidden, so callers get the same
                // null as for a barcode that was not found.
                return null;
            }

            return articolo;
        }




        /// <summary>
        /// Legge la lista di tutte le marche articolo.
        /// </summary>
        /// <param name="ambiente"></param>
        /// <returns></returns>
        public static List<CoppiaValori> GetListaMarcheArticoloAsListaCoppieValori(Interface.IAmbiente ambiente)
        {
            // Each brand becomes one code/description pair, in the order the data layer returns
            // them.
            return ambiente.ArticoloDAL.GetListaMarcheArticolo().Select(c => new CoppiaValori(c.Codice, c.Descrizione)).ToList<CoppiaValori>();
        }


        /// <summary>
        /// Legge la lista di tutte le stati articolo.
        /// </summary>
        /// <param name="ambiente"></param>
        /// <returns></returns>
        public static List<CoppiaValori> GetListaStatiArticoloAsListaCoppieValori(Interface.IAmbiente ambiente)
        {
            return ambiente.ArticoloDAL.GetListaStatiArticolo().Select(c => new CoppiaValori(c.Codice, c.Descrizione)).ToList<CoppiaValori>();
        }

        /// <summary>
        /// Legge la lista di tutti i tipi tipologia articolo.
        /// </summary>
        /// <param name="ambiente"></param>
        /// <returns></returns>
        public static List<CoppiaValori> GetListaTipiTipologiaArticoloAsListaCoppieValori(Interface.IAmbiente ambiente)
        {
            return ambiente.ArticoloDAL.GetListaTipiTipologiaArticolo().Select(c => new CoppiaValori(c.Codice, c.Descrizione)).ToList<CoppiaValori>();
        }


        public static List<CoppiaValori> GetListaTipiArticoloAsListaCoppieValori(Interface.IAmbiente ambiente, TipoTipologiaArticolo tipoTipologia)
        {
            return ambiente.ArticoloDAL.GetListaTipiArticolo(tipoTipologia).Select(c => new CoppiaValori(c.Codice, c.Descrizione)).ToList<CoppiaValori>();
        }


        /// <summary>
        /// Legge la lista di Gruppi Articolo.
        /// </summary>
        /// <param name="ambiente"></param>
        /// <returns></returns>
        public static List<CoppiaValori> GetListaGruppiArticoloAsListaCoppieValori(Interface.IAmbiente ambiente)
        {
            // Only groups flagged IsUsatoXRicercaMyMB are offered. The rest are filtered out
            // before mapping.
            return ambiente.ArticoloDAL.GetListaGruppiArticolo().Where(x => x.IsUsatoXRicercaMyMB).Select(c => new CoppiaValori(c.Codice, c.Descrizione)).ToList<CoppiaValori>();
        }


        public static List<CoppiaValori> GetVendutoClientePeriodoAsListaCoppieValori(Interface.IAmbiente ambiente)
        {
            // The configured maximum number of months decides which period choices are offered.
            int numeroMaxMesi=ambiente.ParametriDAL.NumeroMassimoMesiIntervalloRicercaOrdini;
            List<CoppiaValori> listaValori = new List<CoppiaValori>();

            // "Last order" and "last week" are always offered, whatever the configured maximum.
            listaValori.Add(new CoppiaValori("O", "Ultimo ordine"));
            listaValori.Add(new CoppiaValori("S", "Ultima settimana"));

            List<CoppiaValori> listaCoppieValori = listaValori;
            // Each longer period is added only when the maximum is above its threshold. For
            // example, a maximum of 6 gives O, S, M, T and 6, while 12 also adds "12". The
            // two-year choice needs 22 or more.
            if (numeroMaxMesi > 0)
            {
                listaCoppieValori.Add(new CoppiaValori("M", "Ultimo mese"));
            }
            if (numeroMaxMesi > 2)
            {
                listaCoppieValori.Add(new CoppiaValori("T", "Ultimo trimestre"));
            }
            if (numeroMaxMesi > 5)
            {
                listaCoppieValori.Add(new CoppiaValori("6", "Ultimo semestre"));
            }
            if (numeroMaxMesi > 11)
            {
                listaCoppieValori.Add(new CoppiaValori("12", "Ultimo anno"));
            }
            if (numeroMaxMesi > 21)
            {
                listaCoppieValori.Add(new CoppiaValori("24", "Ultimi 2 anni"));
            }
            return listaCoppieValori;
        }

        public static List<CoppiaValori> GetSaldatoClientePeriodoAsListaCoppieValori(Interface.IAmbiente ambiente)
        {
            // Builds the same choices, with the same thresholds, as
            // GetVendutoClientePeriodoAsListaCoppieValori.
            int numeroMaxMesi = ambiente.ParametriDAL.NumeroMassimoMesiIntervalloRicercaOrdini;
            List<CoppiaValori> listaValori = new List<CoppiaValori>();

            listaValori.Add(new CoppiaValori("O", "Ultimo ordine"));
            listaValori.Add(new CoppiaValori("S", "Ultima settimana"));

            List<CoppiaValori> listaCoppieValori = listaValori;
            if (numeroMaxMesi > 0)
            {
                listaCoppieValori.Add(new CoppiaValori("M", "Ultimo mese"));
            }
            if (numeroMaxMesi > 2)
            {
                listaCoppieValori.Add(new CoppiaValori("T", "Ultimo trimestre"));
            }
            if (numeroMaxMesi > 5)
            {
                listaCoppieValori.Add(new CoppiaValori("6", "Ultimo semestre"));
            }
            if (numeroMaxMesi > 11)
            {
                listaCoppieValori.Add(new CoppiaValori("12", "Ultimo anno"));
            }
            if (numeroMaxMesi > 21)
            {
                listaCoppieValori.Add(new CoppiaValori("24", "Ultimi 2 anni"));
            }

            // With a maximum of 0 or less, only the order and week choices are returned.
            return listaCoppieValori;
        }
    }
}
