using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Xunit;

namespace BraneLio.Tests
{
    public class BllTests
    {
        // Stands in for the environment and every DAL: a call answers from the handler with the
        // method's name (arguments in, ref/out written back into them), else an empty value.
        class Finto : RealProxy
        {
            /// <summary>
            /// The handler table is shared with every child proxy. Property getters are looked up
            /// under their accessor names, such as get_UtenteCorrente.
            /// </summary>
            readonly Dictionary<string, Func<object[], object>> h;
            /// <summary>
            /// Child proxies are cached by interface type, so repeated calls to the same
            /// interface-returning getter on this proxy give back the same object.
            /// </summary>
            readonly Dictionary<Type, object> figli = new Dictionary<Type, object>();
            public Finto(Type t, Dictionary<string, Func<object[], object>> h) : base(t) { this.h = h; }
            public override IMessage Invoke(IMessage msg)
            {
                var m = (IMethodCallMessage)msg;
                var args = m.Args;
                var rt = ((System.Reflection.MethodInfo)m.MethodBase).ReturnType;
                object ret;
                // A matching handler wins over every fallback, even for interface return types.
                // The lambda receives the live argument array, so it can write into ref/out slots.
                if (h.TryGetValue(m.MethodName, out var f)) ret = f(args);
                else if (rt.IsInterface) { if (!figli.TryGetValue(rt, out ret)) figli[rt] = ret = new Finto(rt, h).GetTransparentProxy(); }
                else if (rt == typeof(void) || rt == typeof(string)) ret = null;
                else ret = rt.IsValueType || rt.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(rt) : null;
                // Handing the full argument array back as out arguments lets values a handler
                // stores in a[i] reach the caller's ref and out parameters.
                return new ReturnMessage(ret, args, args.Length, m.LogicalCallContext, m);
            }
        }

        /// <summary>
        /// The handler dictionary passed here is shared with the child proxies, so one table
        /// answers both environment calls and DAL calls.
        /// </summary>
        static IAmbiente Ambiente(Dictionary<string, Func<object[], object>> h) => (IAmbiente)new Finto(typeof(IAmbiente), h).GetTransparentProxy();

        static TestataOrdine Ordine(Agente agente, decimal imponibile, decimal iva, decimal totale)
        {
            // One zero array serves two total properties. The assigned-quantity array starts at 1,
            // so each order adds one to the grouped sum.
            var zero = new decimal[] { 0, 0, 0 };
            return new TestataOrdine
            {
                AgenteDoc = agente,
                TotaliDocumento = new[] { imponibile, iva, totale },
                TotaliDocumentoQuantitaPrelevataNonSpedita = zero,
                TotaliDocumentoQuantitaDaPrelevare = zero,
                TotaliDocumentoQuantitaAssegnata = new decimal[] { 1, 0, 0 }
            };
        }

        [Fact]
        public void TotaliOrdiniRaggruppatiPerCodiceAgenteSommanoOgniVoceEContanoGliOrdini()
        {
            var rossi = new Agente { CodiceInterno = "AG1" };
            var bianchi = new Agente { CodiceInterno = "AG2" };
            // The third order uses a different Agente object with code AG1, so grouping must go by
            // internal code: AG1 sums to 100+10.5, 22+2.31 and 122+12.81.
            var totali = GestioneDocumento.GetListaTotaliTestateOrdineRaggruppateXAgente(new[]
            {
                Ordine(rossi, 100m, 22m, 122m),
                Ordine(bianchi, 50m, 11m, 61m),
                Ordine(new Agente { CodiceInterno = "AG1" }, 10.5m, 2.31m, 12.81m)
            }.ToList());

            Assert.Equal(2, totali.Count);
            // The lookup compares AgenteDoc with rossi, the agent of the first AG1 order.
            var r = totali.Single(x => x.AgenteDoc == rossi);
            Assert.Equal(new[] { 110.5m, 24.31m, 134.81m }, r.TotaliDocumento);
            // Two AG1 orders each add 1 to the first assigned-quantity total, giving 2, and
            // NrRighe counts those two orders.
            Assert.Equal(2m, r.TotaliDocumentoQuantitaAssegnata[0]);
            Assert.Equal(2, r.NrRighe);
            Assert.Equal(1, totali.Single(x => x.AgenteDoc == bianchi).NrRighe);
        }
        [Fact]
        public void EstrattoContoTotaliPerClienteSommanoDareAvereConProgressivoMassimoEDataMinima()
        {
            var c1 = new Cliente { CodiceInterno = "C1" };
            var c2 = new Cliente { CodiceInterno = "C2" };
            RigaEstrattoConto Riga(Cliente c, int prog, decimal dare, decimal avere, int giorno) => new RigaEstrattoConto
            {
                ClienteCorrente = c, Progressivo = prog, AmmontareDare = dare, AmmontareAvere = avere,
                DataAperturaPartita = new System.DateTime(2024, 1, giorno)
            };
            // C1 has three rows: dare 100+0+15.5=115.5, avere 0+40+0=40, progressives 3, 7 and 5,
            // and opening days 10, 5 and 20. The single C2 row stays in its own group.
            var totali = GestioneAmministrazioneEStatistiche.GetTotaliEstrattoContoXCliente(new[]
            {
                Riga(c1, 3, 100m, 0m, 10), Riga(c1, 7, 0m, 40m, 5), Riga(c2, 1, 20m, 0m, 1), Riga(c1, 5, 15.5m, 0m, 20)
            }.ToList());

            Assert.Equal(2, totali.Count);
            var t1 = totali.Single(x => x.ClienteCorrente == c1);
            // The largest progressive (7) and the earliest opening date (day 5) are expected, with
            // display type 2 on the total row.
            Assert.Equal(7, t1.Progressivo);
            Assert.Equal(2, t1.TipoVisualizzazione);
            Assert.Equal(115.5m, t1.AmmontareDare);
            Assert.Equal(40m, t1.AmmontareAvere);
            Assert.Equal(new System.DateTime(2024, 1, 5), t1.DataAperturaPartita);
        }

        /// <summary>
        /// Runs the full pricing call for an empty article. The base list LB costs 10 with -10/-5,
        /// and the promotional list PR costs 8 with -50 in the caller's currency. The address
        /// carries discount -3, and additional address discounts are -2. GetRigaListinoCorrente
        /// answers 1 for every list.
        /// </summary>
        static Prezzatura Prezza(string valutaListinoPromo, bool isScontiDiTestataSuRiga, RigaPromozioneXVisualizzazione promo)
        {
            var pagamento = new InfoPagamento
            {
                ValutaModalitaDiPagamento = new Valuta { Codice = "EUR", NumeroDecimaliXPrezzo = 2 },
                ListinoBase = new Listino("B", "LB"),
                ListinoPromozionale = new Listino("P", "PR")
            };
            // The list-row stub tells the two lists apart only by the code of the Listino in
            // argument 0.
            var ambiente = Ambiente(new Dictionary<string, Func<object[], object>>
            {
                ["GetRigaListinoCorrente"] = a => 1,
                ["GetInfoRigaListino"] = a => ((Listino)a[0]).Codice == "PR"
                    ? new InfoListino { IsTrovato = true, ValutaListino = new Valuta { Codice = valutaListinoPromo }, Prezzo = 8, PrezzoInValuta = 8, ScontiORicariche = new GrigliaSconti(-50, 0, 0, 0, 0, 0) }
                    : new InfoListino { IsTrovato = true, ValutaListino = new Valuta { Codice = "EUR" }, Prezzo = 10, PrezzoInValuta = 10, ScontiORicariche = new GrigliaSconti(-10, -5, 0, 0, 0, 0) },
                ["get_IsScontiDiTestataMessiSuRiga"] = a => isScontiDiTestataSuRiga,
                ["GetScontiAggiuntiviXIndirizzoCliente"] = a => new GrigliaSconti(-2, 0, 0, 0, 0, 0)
            });
            var indirizzo = new Indirizzo { Codice = "I1", ScontoORicarica1 = -3 };
            var cliente = new Cliente { CodiceInterno = "C1", IndirizzoSedeLegale = indirizzo };
            return GestioneListino.GetPrezzatura(ambiente, new Articolo(), cliente, indirizzo, pagamento, DateTime.Today, 1, false, null, null, promo, null);
        }

        [Fact]
        public void PrezzoDiRigaDalListinoBaseConScontiDiTestataDavantiEAggiuntiviIndirizzoInCoda()
        {
            // With PR priced in USD against a EUR payment, the base list is expected. Applying -3
            // first, then -10, -5 and a trailing -2 gives 10*0.97*0.90*0.95*0.98 = 8.1276, shown
            // as 8.13 with two price decimals.
            var pr = Prezza("USD", true, null);

            Assert.Equal("LB", pr.ListinoUtilizzato.Codice);
            Assert.Equal(10m, pr.PrezzoInValuta);
            Assert.Equal(new GrigliaSconti(-3, -10, -5, -2, 0, 0), pr.ScontiORicariche);
            Assert.Equal(8.13m, pr.PrezzoNettoXVisualizzazione);
        }

        [Fact]
        public void PromozioniSaltanoIlListinoPromozionaleEFissanoPrezzoOScontiDellaRiga()
        {
            // Builds a promotion of the given type whose row has net price 7 and discounts -20 and
            // -10.
            RigaPromozioneXVisualizzazione Promo(TipoTestataPromozione tipo) => new RigaPromozioneXVisualizzazione
            {
                testata = new TestataPromozione { TipoPromozione = tipo },
                riga = new RigaPromozione { PrezzoNetto = 7, ScontoORicarica1 = -20, ScontoORicarica2 = -10 }
            };

            // Fixed-amount promotion: the row's net 7 is priced with only the address's -2, giving
            // 7*0.98 = 6.86. The list stays LB even though PR is in EUR here.
            var fisso = Prezza("EUR", false, Promo(TipoTestataPromozione.SpecialeImportoFisso));
            Assert.Equal("LB", fisso.ListinoUtilizzato.Codice);
            Assert.Equal(new GrigliaSconti(-2, 0, 0, 0, 0, 0), fisso.ScontiORicariche);
            Assert.Equal(6.86m, fisso.PrezzoNettoXVisualizzazione);

            // Value promotion: the promotion's -20 and -10 come first and -2 follows, giving
            // 10*0.8*0.9*0.98 = 7.056, rounded to 7.06.
            var aValore = Prezza("EUR", false, Promo(TipoTestataPromozione.PromoAValore));
            Assert.Equal(new GrigliaSconti(-20, -10, -2, 0, 0, 0), aValore.ScontiORicariche);
            Assert.Equal(7.06m, aValore.PrezzoNettoXVisualizzazione);
        }

        [Fact]
        public void TotaliDocumentoArrotondanoPassoPassoEContanoLaMerceSenzaLeMadriDiTagliaEColore()
        {
            // Each row gets 22% VAT, a single first discount and a goods-type flag. Row 4 refers
            // to row 3 and carries size M.
            RigaAppoggio Riga(int id, int? rif, string merce, decimal prezzo, decimal qta, decimal sconto, string taglia = null) => new RigaAppoggio
            {
                IdRiga = id, IdRigaDiRiferimento = rif, CodiceTaglia = taglia, TipoDiRiga = new TipoRiga { FlagTipoMerce = merce },
                Prezzo = prezzo, Quantita = qta, Sconti = new GrigliaSconti(sconto, 0, 0, 0, 0, 0), IvaRiga = new IVA { Percentuale = 22 }
            };
            var iva22 = new IVA { Codice = "22", Percentuale = 22 };
            // The header lookup writes into argument slots 4, 5 and 6 (a -5 header grid, a
            // currency with two price and value decimals, and 10) and returns nothing.
            var ambiente = Ambiente(new Dictionary<string, Func<object[], object>>
            {
                ["get_UtenteCorrente"] = a => new Utente(),
                ["GetProfiloUtenteAlfanumerico"] = a => "S",
                ["GetPercentualeDiScontoPerModalitaPagamento"] = a => -2m,
                ["GetIVAFromCodiceIVA"] = a => iva22,
                ["GetSpeseDiIncasso"] = a => new[] { 5m, 22m },
                ["GetInfoTestatXCalcoloTotali"] = a =>
                {
                    a[4] = new GrigliaSconti(-5, 0, 0, 0, 0, 0);
                    a[5] = new Valuta { NumeroDecimaliXPrezzo = 2, NumeroDecimaliXValore = 2 };
                    a[6] = 10m;
                    return null;
                },
                ["GetListaRigheXCalcoloTotali"] = a => new List<RigaAppoggio>
                {
                    Riga(1, null, "O", 12.499m, 3, -10), Riga(2, null, "I", 10, 1, 0), Riga(3, null, "O", 100, 1, 0),
                    Riga(4, 3, "O", 20, 2, 0, "M"), Riga(5, null, "S", 50, 1, 0)
                }
            });
            var to = new TestataOrdine { IVATestata = iva22 };
            // Setting value decimals through PagamentoDoc relies on a new TestataOrdine already
            // holding a payment and a currency object.
            to.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore = 2;

            // The order is passed by ref, so the assertion reads TotaliDocumento from whatever
            // object to holds afterwards.
            GestioneDocumento.SetTotaliDocumento(ambiente, ref to);

            // The seventeen totals are compared by position. They tie together: 68.66+17.15=85.81,
            // 68.66+10+5=83.66, 17.15+2.20+1.10=20.45, and 22% of 10 and of 5 gives 2.20 and 1.10.
            Assert.Equal(new[] { 68.66m, 17.15m, 85.81m, -5m, 10m, 2.20m, 12.20m, 83.66m, 20.45m, 104.11m, 77.50m, 73.75m, 5m, 1.10m, 6.10m, -2m, 0m }, to.TotaliDocumento);
        }

        [Fact]
        public void ProvvigioniPerClienteChiudonoIlTotaleDelClienteAlCambioDiAgente()
        {
            // Each row's taxable amount is ten times its commission, and the invoice key carries
            // the given number.
            RigaProvvigione Riga(string agente, string cliente, int numero, decimal provvigione) => new RigaProvvigione
            {
                CodiceAgente = agente, CodiceInternoAgente = agente, CodiceCliente = cliente, CodiceInternoCliente = cliente,
                PKFattura = new ChiaveDocumento("FT", 2024, numero), Imponibile = provvigione * 10, Provvigione = provvigione
            };
            // Rows arrive ordered by agent, then customer. C2 appears under both agents, so its
            // total must close when A1 changes to A2.
            var righe = GestioneAmministrazioneEStatistiche.GetProvvigioni01_OrdinamentoEFiltri(null, 0, false, false, true, new List<RigaProvvigione>
            {
                Riga("A1", "C1", 1, 10m), Riga("A1", "C2", 2, 20m), Riga("A2", "C2", 3, 30m), Riga("A2", "C3", 4, 40m)
            });

            // Only total rows are kept. CodiceCliente ?? CodiceAgente shows the customer code on
            // customer totals and falls back to the agent code where the customer code is null.
            var totali = righe.Where(x => x.TipoVisualizzazione == RigaProvvigione.enumTipoVisualizzazione.CodiceClienteAQuestaAggiungoILTotale
                || x.TipoVisualizzazione == RigaProvvigione.enumTipoVisualizzazione.CodiceAgenteAQuestaAggiungoILTotale)
                .Select(x => x.TipoVisualizzazione + ":" + (x.CodiceCliente ?? x.CodiceAgente) + "=" + x.Provvigione).ToList();
            // Expected: C1 10 and C2 20, then A1 at 30; then C2 at 30, not 50, and C3 at 40, with
            // A2 at 70.
            Assert.Equal(new[] { "2:C1=10", "2:C2=20", "4:A1=30", "2:C2=30", "2:C3=40", "4:A2=70" }, totali);
        }

        [Fact]
        public void StatoPerAgenteSaltaIlClienteSenzaSedeCollegatoSoloAdAltriAgenti()
        {
            // The user's flat agent list holds only AG1.
            var ambiente = Ambiente(new Dictionary<string, Func<object[], object>>
            {
                ["GetListaAgentiPiattaXutente"] = a => new List<Agente> { new Agente { CodiceInterno = "AG1" } }
            });
            // C1 reaches AG1 through its legal-seat agent. C2 has no legal-seat agent and only an
            // address detail for AG9, which is outside the user's list.
            var righe = GestioneAmministrazioneEStatistiche.GetDettaglioDatiAmministrativiXAgente(ambiente, new List<DatiAmministrativiCliente>
            {
                new DatiAmministrativiCliente { CodiceInternoCliente = "C1", CodiceInternoAgenteSedeLegale = "AG1", EsposizioneTotale = 100m },
                new DatiAmministrativiCliente { CodiceInternoCliente = "C2", EsposizioneTotale = 50m, ListaDettagliIndirizziAgente = new List<DettaglioDatiAmministrativiCliente>
                {
                    new DettaglioDatiAmministrativiCliente { CodiceInternoAgente = "AG9", CodiceIndirizzoCliente = "1" }
                } }
            });

            Assert.Equal("AG1", Assert.Single(righe).Agente.CodiceInterno);
            // The single row keeps C1's exposure of 100; C2's 50 is not added.
            Assert.Equal(100m, righe[0].EsposizioneCalcolabile);
        }

        [Fact]
        public void RicercaRaggruppataConLoStessoPadreDueVolteMostraIlSuoUnicoFiglio()
        {
            // Every child lookup answers F1, and the article list returns F1 with parent reference
            // P1.
            var ambiente = Ambiente(new Dictionary<string, Func<object[], object>>
            {
                ["GetListaCodiciVariantiFigliFromCodicePadre"] = a => new List<string> { "F1" },
                ["GetListaArticolo"] = a => new List<Articolo> { new Articolo { CodiceInterno = "F1", IsArticoloGestitoAVarianti = true, CodiceRiferimentoXVarianti = "P1" } }
            });
            Articolo Padre() => new Articolo { CodiceInterno = "P1", IsArticoloGestitoAVarianti = true, NumeroArticoliFigli = 1 };
            // The same parent appears twice, each copy declaring one child.
            var lista = new List<Articolo> { Padre(), Padre() };

            GestioneArticolo.ModificaListaXPadriVarianti(ambiente, ref lista, true);

            // The duplicate parents must still yield the child only once.
            Assert.Equal("F1", Assert.Single(lista).CodiceInterno);
        }

        [Fact]
        public void IlPrezzoNettoForzatoSuUnaRigaSenzaPrezzoStandardPassaIControlli()
        {
            var ambiente = Ambiente(new Dictionary<string, Func<object[], object>>
            {
                ["get_UtenteCorrente"] = a => new Utente(),
                ["get_IsSconto1Modificabile"] = a => true,
                ["get_IsAttivoControlloScontoMassimo"] = a => true
            });
            // ambienteCorrente is static and shared across tests. It is set for code that reads it
            // directly and restored in finally, even when an assertion fails.
            var prima = Login.BraneLio.Ambiente.ambienteCorrente;
            Login.BraneLio.Ambiente.ambienteCorrente = ambiente;
            try
            {
                var riga = new RigaOrdine();
                // A fresh line has no standard price. Forcing a net of 5 with discount 1 editable
                // and the maximum-discount check active is expected to pass and to become the
                // imputed price.
                var esito = GestioneDocumento.ControlloValorePrezzaturaInserito(ambiente, new TestataOrdine(), riga, TipoModificaScontoEImballo.ModificaPrezzoNettoEuro, 5m);

                Assert.Equal(ControlloValorePrezzaturaInseritoReturnValues.Ok, esito);
                Assert.Equal(5m, riga.PrezzaturaImputata.PrezzoInValuta);
            }
            finally { Login.BraneLio.Ambiente.ambienteCorrente = prima; }
        }

        [Fact]
        public void LeAnomalieDiListinoEPromozioneSparisconoQuandoIlDocumentoNonNeHaPiu()
        {
            var ambiente = Ambiente(new Dictionary<string, Func<object[], object>>
            {
                ["get_IsAbilitaControlloAnomaliePrezzatura"] = a => true
            });
            // Both expired flags start true, so the test sees them being cleared.
            var to = new TestataOrdine { IsRigheConListinoScaduto = true, IsRigheConPromozioneScaduta = true };

            // With the pricing-anomaly check on and 0 passed, neither flag may survive and no
            // block may be set.
            GestioneDocumento.SetAnomalieXBloccoInoltro(ambiente, ref to, 0m);

            Assert.False(to.IsRigheConListinoScaduto);
            Assert.False(to.IsRigheConPromozioneScaduta);
            Assert.False(to.IsAnomalieXBloccoInoltro);
        }

        [Fact]
        public void LaRigaCopiataDalVendutoSenzaPrezzoLordoTieneIlNettoVendutoSulListinoAttuale()
        {
            // With an empty handler table, every environment call gets an empty answer.
            var ambiente = Ambiente(new Dictionary<string, Func<object[], object>>());
            var riga = new RigaOrdine();
            riga.PrezzaturaStandard.PrezzoInValuta = 125m;
            riga.PrezzaturaImputata.PrezzoInValuta = 125m;
            // The sold line was 100 with -20, a net of 80, while the current line's gross is 125.
            var venduto = new RigaVendutoXStatistica { Quantita = 2, Prezzo = new Prezzatura { PrezzoInValuta = 100m, ScontiORicariche = new GrigliaSconti(-20, 0, 0, 0, 0, 0) } };

            var esito = GestioneDocumento.IsAbilitatoCopiaRigaOrdineXUltimoVenduto(ambiente, riga, venduto, new TestataOrdine(), out RigaOrdine nuova);

            Assert.Equal(IsAbilitatoCopiaRigaOrdineReturnValues.No_Error, esito);
            Assert.Equal(125m, nuova.PrezzaturaImputata.PrezzoInValuta);
            // The copy keeps 125 as gross and 80 as net, so the sold net carries over onto the
            // current price.
            Assert.Equal(80m, nuova.PrezzaturaImputata.PrezzoNettoXVisualizzazione);
        }

        [Fact]
        public void IlComponenteInseritoNelloStratoTieneLaSuaPercentualeAccantoAQuellaDelloStrato()
        {
            // Captures the link handed to the DAL so its fields can be checked after the call.
            LegameFiglioPadreInDistintaBase salvato = null;
            var ambiente = Ambiente(new Dictionary<string, Func<object[], object>>
            {
                ["InsertLegameDistintaBase"] = a => { salvato = (LegameFiglioPadreInDistintaBase)a[0]; return null; }
            });

            // The layer percentage is 40 and the component's is 25, with a validity window around
            // any test date.
            GestioneArticolo.InsertComponenteInDistintaBase(ambiente, "P1", false, 1, "STRATO A", 40m, "F1", 25m, new DateTime(1999, 1, 1), new DateTime(2999, 1, 1));

            // Both values must reach the saved link, the layer's in note 1 and the component's in
            // note 2.
            Assert.Equal(40m, salvato.NNotaLegame1);
            Assert.Equal(25m, salvato.NNotaLegame2);
        }

        [Fact]
        public void NelDdtRaggruppatoLaMadreVirtualeMostraLArticoloDelSuoGruppo()
        {
            // A row is sized only when a size code is given. Each row has quantity 2 and value
            // 10/2/12.
            RigaDDT Riga(int id, string articolo, string taglia) => new RigaDDT
            {
                IdRiga = id, CodiceTaglia = taglia, QuantitaImputata = 2, Valore = new[] { 10m, 2m, 12m },
                art = new Articolo { CodiceInterno = articolo, IsGestitoATaglie = taglia != null }
            };
            var ambiente = Ambiente(new Dictionary<string, Func<object[], object>>
            {
                ["GetRigheDDT"] = a => new List<RigaDDT> { Riga(1, "A", null), Riga(2, "B", "S"), Riga(3, "B", "M") },
                ["get_IsRaggruppamentoRigheDocTagliaEColoreNoBMS"] = a => true,
                ["get_DataBaseType"] = a => DBType.MSSQLServer
            });

            // Three rows come back: A unsized, and B in sizes S and M.
            var righe = GestioneDocumento.GetRigheDDT(ambiente, new TestataDocumento(), true, null, 0, true, null, null);

            // The two B rows collapse into one virtual row for article B with quantity 2+2=4, and
            // 300000 is expected as its identifier.
            Assert.Equal(new[] { "A", "B" }, righe.Select(x => x.art.CodiceInterno));
            Assert.Equal(4m, righe[1].QuantitaImputata);
            Assert.Equal(300000, righe[1].IdRiga);
        }

        // The carton and included-free-goods promotions, and the line repricing for the latter, put the promotion's discount 2
        // on the line's imputed pricing and leave its standard pricing as it was.
        [Fact]
        public void LePromozioniGrigliaScontiScontanoLaRigaSenzaToccareLaSuaPrezzaturaStandard()
        {
            var listinoBase = new Listino("B", "LB");
            var salvate = new List<RigaOrdine>();
            // The row-type stub filters on argument 2 when it carries a code, and otherwise
            // returns both N1 and OM.
            var ambiente = Ambiente(new Dictionary<string, Func<object[], object>>
            {
                ["get_ListinoBaseXPromozioni"] = a => listinoBase,
                ["GetTipiRigaXCausaleDocumento"] = a => new List<TipoRiga>
                {
                    new TipoRiga { Codice = "N1", FlagTipoMerce = "V", FlagTipoRiga = "N" },
                    new TipoRiga { Codice = "OM", FlagTipoMerce = "I", FlagTipoRiga = "N" }
                }.Where(x => string.IsNullOrEmpty((string)a[2]) || x.Codice == (string)a[2]).ToList(),
                ["GetRighe"] = a =>
                {
                    var r = new RigaOrdine { IdRiga = 1, TipoRiga = "N1", QuantitaImputata = 20 };
                    r.PrezzaturaStandard = new Prezzatura { PrezzoInValuta = 10, ListinoUtilizzato = listinoBase, ScontiORicariche = new GrigliaSconti(-10, 0, 0, 0, 0, 0) };
                    r.PrezzaturaImputata = r.PrezzaturaStandard.Clone() as Prezzatura;
                    return new List<RigaOrdine> { r };
                },
                ["GetRighePromozione"] = a => new List<RigaPromozione> { new RigaPromozione { IdRiga = 7 } },
                ["GetArticoloCliente"] = a => new string[2],
                ["GetKitOSet"] = a => new bool[2],
                ["get_UtenteCorrente"] = a => new Utente { CodicePuntoVendita = "PV" },
                ["GetInfoRigaListino"] = a => new InfoListino { IsTrovato = true, ValutaListino = new Valuta { Codice = "EUR" } },
                ["UpdateRiga"] = a => { if (((RigaOrdine)a[0]).IdRiga == 1) salvate.Add((RigaOrdine)a[0]); return true; }
            });
            // The promotion's discount 2 is -5. The expected grid -10/-5 puts it behind the line's
            // own -10.
            var promo = new RigaPromozioneXVisualizzazione
            {
                testata = new TestataPromozione { Codice = "PR1" },
                riga = new RigaPromozione { IdRiga = 7, ScontoORicarica2 = -5, QtaNecessaria = 10, QtaOmaggio = 1 },
                ListaRigheOmaggio = new List<RigaOrdine> { new RigaOrdine { QuantitaImputata = 2 } }
            };

            var indirizzo = new Indirizzo { Codice = "I1" };
            var to = new TestataOrdine { ClienteDoc = new Cliente { CodiceInterno = "C1", IndirizzoSedeLegale = indirizzo }, IndirizzoDoc = indirizzo };
            to.PagamentoDoc.ValutaModalitaDiPagamento.Codice = "EUR";
            to.PagamentoDoc.ListinoBase = listinoBase;

            GestioneDocumento.GestisciPromozioneRigaQuantitaCartoniOmaggioInerenteConQtaMinimeXGrigliaScontiApplicabile(ambiente, new RigaOrdine(), to, promo);
            GestioneDocumento.GestisciPromozioneRigaQuantitaOmaggioCompresoInerenteConQtaMinimeXGrigliaScontiApplicabile(ambiente, new RigaOrdine(), to, promo);
            var riga = new RigaOrdine();
            riga.PrezzaturaStandard.ScontiORicariche = new GrigliaSconti(-10, 0, 0, 0, 0, 0);
            salvate.Add(GestioneDocumento.GetPrezzaturaRigaQuantitaOmaggioCompresoInerenteConQtaMinimeXGrigliaScontiApplicabile(riga, promo));

            Assert.Equal(3, salvate.Count);
            Assert.All(salvate, r => Assert.Equal(new GrigliaSconti(-10, -5, 0, 0, 0, 0), r.PrezzaturaImputata.ScontiORicariche));
            Assert.All(salvate, r => Assert.Equal(new GrigliaSconti(-10, 0, 0, 0, 0, 0), r.PrezzaturaStandard.ScontiORicariche));
        }

        // Only customer C10 has a deadline: from C1's customer menu the due-dates link stays off.
        [Fact]
        public void IlCollegamentoScadenziarioNonSiAccendePerLeScadenzeDiUnClienteIlCuiCodiceContieneIlSuo()
        {
            // A fresh temporary folder holds this test's database file.
            var dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName());
            System.IO.Directory.CreateDirectory(dir);
            var cs = "Data Source=" + System.IO.Path.Combine(dir, "MYMB.s3db");
            var dbinit = System.IO.Path.Combine(AppContext.BaseDirectory, "../../../../015_BraneLioForms/DBInit/");
            using (var c = new Mono.Data.Sqlite.SqliteConnection(cs))
            {
                c.Open();
                // The schema scripts are read relative to the build output. Customers C1 and C10
                // both exist, but only C10 has a deadline, so a lookup that found C1 inside C10
                // would switch the link on.
                new Mono.Data.Sqlite.SqliteCommand(System.IO.File.ReadAllText(dbinit + "MYMB_DOC01.sql") + System.IO.File.ReadAllText(dbinit + "MYMB_ANA01.sql") +
                    "INSERT INTO MYCLIENT (CSOCI, CANAG_SCLIE, BDELE_SCLIE, BDELE_SANAG) VALUES ('01', 'C1', 'S', 'S'), ('01', 'C10', 'S', 'S');" +
                    "INSERT INTO MYSCADEN (CSOCI, OSCAD, CANAG_SCLIE, CTIPO_DSCAD, DSCAD_ISCAD, DDOCU_DPART_A, ASCAD) VALUES ('01', 1, 'C10', 'RB', '2026-01-31 00:00:00', '2025-12-01 00:00:00', 200)", c).ExecuteNonQuery();
            }
            // A real environment carries company 01 and the connection string, and ParametriDAL is
            // taken from an empty stub.
            var dal = new Login.BraneLio.Ambiente { UtenteCorrente = new Utente { CodiceSocietario = "01" }, SQLiteConnectionString = cs, ParametriDAL = Ambiente(new Dictionary<string, Func<object[], object>>()).ParametriDAL };
            // The shared single connection is disposed before the query and again after it,
            // bracketing this test's use of the temporary database.
            Login.SQLite.Utility.SQLiteSingleConnection.Dispose();
            // Only the administration DAL getter is stubbed. It returns the real SQLite class
            // built on that environment.
            var ambiente = Ambiente(new Dictionary<string, Func<object[], object>>
            {
                ["get_AmministrazioneEStatisticheDAL"] = a => new Login.BraneLio.DAL.SQLite.AmministrazioneEStatisticheDAL(dal)
            });

            // Asks whether the customer due-dates field link is enabled from C1's customer menu.
            var attivo = GestioneUtility.SetIsAbilitatoCollegamentoFromIDField(ambiente, NodoListaFieldGUI.TipoCollegamenti.Cliente, "bScadenzarioCliente", true, null, new Cliente { CodiceInterno = "C1" }, null, false);
            Login.SQLite.Utility.SQLiteSingleConnection.Dispose();

            Assert.False(attivo);
        }
    }
}
