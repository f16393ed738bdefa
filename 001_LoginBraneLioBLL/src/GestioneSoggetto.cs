/*
 * Static business logic for web users, agents, clients and addresses, reached only through an
 * IAmbiente that supplies the data-access objects (SoggettoDAL, UtilityDAL, ParametriDAL,
 * DocumentoDAL), the logger and the current user. Login resolves a user by chaining GetDatiDiBase,
 * the agent or client lookups and GetDatiAggiuntivi, and classifies it into a TipoUtente that
 * later methods such as GetListaDettagliataAgenti branch on. Agent lists are linked into
 * parent/child order through reference codes, while client and address lists are filtered in
 * memory by text. New clients come from tickets: ticket values are laid over a default client,
 * inserted with numerator-generated codes, then moved from temporary to definitive codes by
 * ConfermaNuovoCliente.
 */
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Login.BraneLio.BLL
{
    /// <summary>
    /// Every member is static and the class keeps no fields. State lives behind the IAmbiente
    /// argument, except in IsClienteDiDefault, InizializzaClientePerOrdine and
    /// ControllaBlocchoIndirizzo, which read the static Ambiente.ambienteCorrente directly.
    /// </summary>
    public class GestioneSoggetto
    {
        #region utenti/agenti/clienti
        /// <summary>
        /// funzione per la gestione dell'utente web 
        /// si parte dall'utente web per capire se è un agente, cliente o altro utente web 
        /// e in base a quello aggiunge le info dell'agente o cliente dall'utente web 
        /// passato in input 
        /// </summary>
        public static Utente GetUtente(IAmbiente Ambiente, string codiceSocietario, string codiceUtente)
        {
            Utente utente = null;

            // Classification runs in priority order: superuser, then tecnico, then supervisore,
            // then agent, then client, else generic user. When GetDatiDiBase gives null, all
            // classification is skipped, the case is logged at INFO and null is returned to the
            // caller.
            utente = GetDatiDiBase(Ambiente, codiceSocietario, codiceUtente);
            if (utente != null)
            {
                //--- Se l'utente è taggato come superuser non serve nessun'altra informazione
                if (utente.IsSuperUser)
                {
                    // A superuser gets no agent, client or productive resource attached; the only
                    // later step it goes through is GetDatiAggiuntivi at the end of the method.
                    utente.TipoUtente = TipoUtente.SuperUser;
                }
                //--- Se l'utente è taggato come tecnico non serve nessun'altra informazione
                else if (utente.IsTecnico)
                {
                    utente.TipoUtente = TipoUtente.Tecnico;
                    // A tecnico is never looked up as agent or client; only its productive
                    // resource is loaded, keyed by the company code and the user's internal code.
                    utente.RisorsaProduttiva = Ambiente.SoggettoDAL.GetRisorsaProduttivaFromCodiceInternoUtente(codiceSocietario, utente.CodiceInterno);
                }
                else
                {
                    if (utente.IsSupervisore)
                    {
                        // Supervisore is set before the agent and client lookups, and those
                        // branches never overwrite it. A supervisor can therefore end up with an
                        // Agente or a Cliente attached while keeping TipoUtente.Supervisore.
                        utente.TipoUtente = TipoUtente.Supervisore;
                    }

                    // cerca se, per caso, l'utente è un agente
                    Agente agente = GetAgenteFromUtente(Ambiente, utente);
                    // An agent counts only when its CodiceInterno is valued according to
                    // Utility.IsCodiceValorizzato. An agent object returned with an empty code
                    // falls through to the client lookup, exactly as a null one does.
                    if ((agente != null) && (Utility.IsCodiceValorizzato(agente.CodiceInterno)))
                    {
                        utente.Agente = agente;
                        //-- Controlla se è capo area
                        if (!utente.IsSupervisore)
                        {
                            // Only a non-supervisor agent is promoted, to Capoarea when the data
                            // layer says it heads an area, otherwise to Agente.
                            if (IsAgenteCapoArea(Ambiente, utente, agente))
                            {
                                utente.TipoUtente = TipoUtente.Capoarea;
                            }
                            else
                            {
                                utente.TipoUtente = TipoUtente.Agente;

                            }
                        }
                    }
                    else
                    {
                        // è sicuramente un cliente
                        Cliente cliente = GetClienteFromUtente(Ambiente, utente);
                        // With no client found, a non-supervisor becomes UtenteGenerico. A
                        // supervisor takes the else branch instead: Cliente is set to the null
                        // result and the type stays Supervisore. Example: IsSupervisore false, no
                        // agent and no client gives UtenteGenerico; IsSupervisore true in the same
                        // case gives Supervisore with Cliente null.
                        if ((cliente == null) && (!utente.IsSupervisore))
                        {
                            utente.TipoUtente = TipoUtente.UtenteGenerico;
                        }
                        else
                        {
                            // A client found for a supervisor is attached too, but only
                            // non-supervisors have their type changed to Cliente.
                            utente.Cliente = cliente;

                            if (!utente.IsSupervisore)
                            {
                                utente.TipoUtente = TipoUtente.Cliente;
                            }
                        }
                    }
                }
            }
            else
            {
                // The log entry carries the company and user codes so an unknown login can be
                // traced; the method still continues and returns null.
                Ambiente.Logger.LogEvent(LevelMessage.INFO, "GetUtente", "GetDatiDiBase: Utente già nullo da GetDatiDiBase: " + codiceSocietario + " " + codiceUtente);
            }

            // UtenteGenerico users skip GetDatiAggiuntivi and never receive the extra details. The
            // ref lets the data layer replace the instance, and whatever it leaves in utente is
            // what GetUtente returns.
            if ((utente != null) && (utente.TipoUtente != TipoUtente.UtenteGenerico))
            {
                GetDatiAggiuntivi(Ambiente, ref utente);
            }

            return utente;
        }

        /// <summary>
        /// recupera i dati di base dell'utente corrente come il suo tipo utente 
        /// (superuser, gestore, utente, firma, responsabile, cliente)
        /// </summary>
        /// <returns></returns>
        public static Utente GetDatiDiBase(IAmbiente Ambiente, string codiceSocietario, string codiceUtente)
        {
            // Both GetUtente and IsUtenteAutenticato treat a null result as "no such user" and
            // rely on this single lookup for their first step.
            return Ambiente.SoggettoDAL.GetDatiDiBase(codiceSocietario, codiceUtente);
        }


        public static Agente GetAgenteFromUtente(IAmbiente Ambiente, Utente utente)
        {
            // Callers must still check that the returned agent has a valued CodiceInterno before
            // treating the user as an agent, as GetUtente does.
            return Ambiente.SoggettoDAL.GetAgenteFromUtente(utente);
        }
        #endregion

        #region gestione agenti


        /// <summary>
        /// recupera la lista di agenti detdagliatamente inserendo 
        /// le informazioni in grado di collegare i vari agenti, in particolare gli anagrafici dell'agente e 
        /// gli anagrafici dell'agente superiore 
        /// atenzione quindi che la lista differisca dalle aspettative di una normale lista di agenti
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="utente"></param>
        /// <returns></returns>
        /// 
        public static List<Agente> GetListaDettagliataAgentiDiUnCliente(IAmbiente Ambiente, string CodiceInternoCliente, string CodiceInternoDestinazione, CoppiaValori codiceNazione, CoppiaValori codiceRegione, CoppiaValori codiceProvincia)
        {
            List<Agente> listaAgenti = new List<Agente>();

            // Missing CoppiaValori become empty strings so the client/address lookup always
            // receives non-null geography codes.
            string codiceNazioneDest = codiceNazione == null ? string.Empty : codiceNazione.Codice;
            string codiceRegioneDest = codiceRegione == null ? string.Empty : codiceRegione.Codice;
            string codiceProvinciaDest = codiceProvincia == null ? string.Empty : codiceProvincia.Codice;

            // When either a client code or a destination code is given, agents come from the
            // client/address assignment; only when both are null or empty does the method fall
            // back to all agents of the current user filtered by geography.
            if (!string.IsNullOrEmpty(CodiceInternoCliente) || (!string.IsNullOrEmpty(CodiceInternoDestinazione)))
            {
                listaAgenti = Ambiente.SoggettoDAL.GetListaAgentiFromClientiEIndirizzi(CodiceInternoCliente, CodiceInternoDestinazione, false, null, codiceNazioneDest, codiceRegioneDest, codiceProvinciaDest);
            }
            else
            {
                // Each geography filter stays null when its CoppiaValori is null and otherwise
                // becomes an exact-match (Uguale) string filter on its Codice.
                ParametroRicercaStringa ParCodiceArticoloB2BNazione = null, ParCodiceArticoloB2BRegione = null, ParCodiceArticoloB2BProvincia = null;

                if (codiceNazione != null)
                {
                    ParCodiceArticoloB2BNazione = new ParametroRicercaStringa(codiceNazione.Codice, TipoRicercaStringa.Uguale);
                }

                if (codiceRegione != null)
                {
                    ParCodiceArticoloB2BRegione = new ParametroRicercaStringa(codiceRegione.Codice, TipoRicercaStringa.Uguale);
                }

                if (codiceProvincia != null)
                {
                    ParCodiceArticoloB2BProvincia = new ParametroRicercaStringa(codiceProvincia.Codice, TipoRicercaStringa.Uguale);
                }

                // This query uses Ambiente.UtenteCorrente rather than a passed user, an empty
                // superior code, and the same true flag that GetListaDettagliataAgenti passes as
                // GetDatiAgentiInferiori for an unfiltered superuser.
                listaAgenti = Ambiente.SoggettoDAL.GetListaAgenti(string.Empty, Ambiente.UtenteCorrente, true,null, ParCodiceArticoloB2BNazione, ParCodiceArticoloB2BRegione,
                    ParCodiceArticoloB2BProvincia);

            }

            // The result is whichever of the two data-layer lists was chosen; no parent linking or
            // ordering is applied, unlike GetListaDettagliataAgenti.
            return listaAgenti;
        }

        /// <summary>
        /// recupera la lista di agenti detdagliatamente inserendo 
        /// le informazioni in grado di collegare i vari agenti, in particolare gli anagrafici dell'agente e 
        /// gli anagrafici dell'agente superiore 
        /// atenzione quindi che la lista differisca dalle aspettative di una normale lista di agenti
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="utente"></param>
        /// <returns></returns>
        public static List<Agente> GetListaDettagliataAgentiFromCache(IAmbiente Ambiente, Utente utente)
        {
            List<Agente> listaAgenti = new List<Entity.Agente>();


            // The list comes straight from CacheUtility with its flag set to false; callers get
            // whatever the cache holds for that flag, with no further linking or ordering.
            listaAgenti = CacheUtility.GetAgenteCache(Ambiente, false);
            return listaAgenti;
        }
        public static List<Agente> GetListaDettagliataAgenti(IAmbiente Ambiente, Utente utente)
        {
            // Empty strings mean no capo-area filter and no single-agent filter; for a superuser
            // this is exactly the case that also loads the lower agents.
            return GetListaDettagliataAgenti(Ambiente, utente, "", "");
        }
        /// <summary>
        /// recupera la lista di agenti detdagliatamente inserendo 
        /// le informazioni in grado di collegare i vari agenti, in particolare gli anagrafici dell'agente e 
        /// gli anagrafici dell'agente superiore 
        /// atenzione quindi che la lista differisca dalle aspettative di una normale lista di agenti
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="utente"></param>
        /// <returns></returns>
        public static List<Agente> GetListaDettagliataAgenti(IAmbiente Ambiente, Utente utente, string CodiceInternoCapoArea, string CodiceInternoSingoloAgente)
        {
            List<Agente> listaAgenti = new List<Entity.Agente>();

            // These two locals become the arguments of the data-layer query below; by default
            // there is no superior filter and lower agents are not included.
            bool GetDatiAgentiInferiori = false;
            string codiceInternoAgenteSuperiore = string.Empty;
            if (utente.TipoUtente == TipoUtente.SuperUser)
            {
                // Equals is called on the arguments themselves, so both must be non-null; pass
                // empty strings, as the two-argument overload does, to mean "no filter". Only the
                // fully unfiltered superuser call turns the lower agents on.
                if (CodiceInternoCapoArea.Equals(string.Empty) && CodiceInternoSingoloAgente.Equals(string.Empty))
                {
                    // anche gli agenti inferiori
                    GetDatiAgentiInferiori = true;
                }
            }
            else if (utente.TipoUtente == TipoUtente.Capoarea)
            {
                // A capo area asking for another capo area's agents gets an empty list at once.
                // Asking for its own code, or for none, narrows the query to the agents under
                // itself by using its code as the superior.
                if (!string.IsNullOrEmpty(CodiceInternoCapoArea) && (utente.Agente.CodiceInterno != CodiceInternoCapoArea))
                {
                    // retrun subito
                    return listaAgenti;
                }

                // l'unico superiore è lui stesso
                codiceInternoAgenteSuperiore = utente.Agente.CodiceInterno;
            }
            else if ((utente.TipoUtente == TipoUtente.Cliente) || (utente.TipoUtente == TipoUtente.UtenteGenerico))
            {
                // Clients and generic users see no agents at all, whatever filters are passed.
                return listaAgenti;
            }
            else if (utente.TipoUtente == TipoUtente.Agente)
            {
                // solo i dati del singolo agente
                if (utente.Agente != null && !string.IsNullOrEmpty(utente.Agente.CodiceInterno))
                {
                    // An agent is always limited to itself, overriding any
                    // CodiceInternoSingoloAgente passed in; if its Agente or code is missing, the
                    // argument is used as passed. Types not named above, such as Supervisore or
                    // Tecnico, keep both arguments unchanged and get no superior filter.
                    CodiceInternoSingoloAgente = utente.Agente.CodiceInterno;
                }
            }

            if (!CodiceInternoSingoloAgente.Equals(string.Empty))
            {
                // With a single agent code the result is that one agent, added as
                // GetAgenteFromCodiceInterno returns it; otherwise the list query uses the
                // superior code and the lower-agents flag prepared above.
                Agente Age = Ambiente.SoggettoDAL.GetAgenteFromCodiceInterno(CodiceInternoSingoloAgente);
                listaAgenti.Add(Age);
            }
            else
            {
                listaAgenti = Ambiente.SoggettoDAL.GetListaAgenti(codiceInternoAgenteSuperiore, utente, GetDatiAgentiInferiori, null, null, null, null);
            }


            // ListaGrezza collects the agents after their parent has been resolved; the ordering
            // below reads only this list.
            List<Agente> ListaGrezza = new List<Entity.Agente>();
            if (listaAgenti.Count() > 0)
            {
                // A second, unfiltered query returns every agent the user can see, so that a
                // superior outside the filtered result can still be attached as
                // AgenteDiRiferimento.
                List<Agente> lista = Ambiente.SoggettoDAL.GetListaAgenti(string.Empty, utente, true, null, null, null, null);

                // devo aggiungere gli anagrafici dell'agente superiore 
                foreach (Agente age in listaAgenti)
                {
                    List<Agente> listaPadri = new List<Agente>();

                    // quelli di primo livello di agente superiore non c'è 
                    // lo ricostruisce con un codice agente vuoto e null
                    listaPadri = lista.Where(x => x.CodiceInterno == age.CodiceInternoDiRiferimento).ToList();
                    if (listaPadri.Count > 0)
                    {
                        // se ha trovato solo il padre stesso, metto il punto 0 
                        // con il CodiceInterno a 0
                        if (listaPadri[0].CodiceInterno == "0")
                        {
                            // A first match whose code is "0" is treated as no parent: the agent
                            // becomes a root with an empty AgenteDiRiferimento and an empty
                            // reference code, exactly as when no parent is found at all.
                            age.AgenteDiRiferimento = new Entity.Agente();
                            age.CodiceInternoDiRiferimento = String.Empty;
                        }
                        // se ha trovato solo il padre stesso, lo aggiunge e ci pianta quello 
                        // come figlio
                        else if (listaPadri[0].CodiceInterno == age.CodiceInterno)
                        {
                            // An agent whose reference points to itself is also made a root, so it
                            // is never listed as its own child in the ordering below.
                            age.AgenteDiRiferimento = new Entity.Agente();
                            age.CodiceInternoDiRiferimento = String.Empty;
                        }
                        else
                        {
                            // Otherwise the parent object from the full list is attached. Example:
                            // agent 20 with reference code 10 gets agent 10 as AgenteDiRiferimento
                            // even if agent 10 was outside the filtered result.
                            age.AgenteDiRiferimento = listaPadri[0];
                        }
                    }
                    else
                    {
                        age.AgenteDiRiferimento = new Entity.Agente();
                        age.CodiceInternoDiRiferimento = String.Empty;
                    }

                    // After this loop every agent in a non-empty result has a non-null
                    // AgenteDiRiferimento, which GetListaCapiArea depends on when it reads
                    // AgenteDiRiferimento.CodiceInterno.
                    ListaGrezza.Add(age);
                }
            }
            else
            {
                // An empty query result stays empty, so the ordering below also returns an empty
                // list.
                ListaGrezza = listaAgenti;
            }


            List<Agente> ListaOrdinata = new List<Agente>();
            // Roots are agents with no parent object or an empty parent code, ordered by Codice.
            // Each root is followed at once by its direct children, also ordered by Codice; only
            // one level is nested in this loop.
            foreach (Agente aBase in ListaGrezza.Where(x => x.AgenteDiRiferimento == null || string.IsNullOrEmpty(x.AgenteDiRiferimento.CodiceInterno)).OrderBy(x => x.Codice).ToList())
            {
                ListaOrdinata.Add(aBase);

                //aggiungi i figli ricorsivamente
                foreach (Agente figlio in ListaGrezza.Where(x => x.AgenteDiRiferimento != null).Where(x => x.AgenteDiRiferimento.CodiceInterno == aBase.CodiceInterno).OrderBy(x => x.Codice).ToList<Agente>())
                {
                    ListaOrdinata.Add(figlio);
                }
            }

            // Agents not yet placed, such as grandchildren or agents whose parent is outside this
            // result, are appended at the end ordered by Codice. Example: root A (code 1), child B
            // of A (code 3) and child C of B (code 2) give A, B, then C at the end.
            foreach(Agente agd in ListaGrezza.Except(ListaOrdinata).OrderBy(x=>x.Codice).ToList())
            {
                ListaOrdinata.Add(agd);
            }

            // Every agent of ListaGrezza appears in the result: once as root or child, or
            // otherwise in the trailing block.
            return ListaOrdinata;
        }
        public static List<Agente> GetListaAgentiPiattaXutente(IAmbiente Ambiente)
        {

            // The flat list is built by the data layer for the user held in Ambiente; this method
            // only normalises self-references before returning it.
            List<Agente> ListaOrdinata = Ambiente.SoggettoDAL.GetListaAgentiPiattaXutente(Ambiente);

            foreach (Agente ag in ListaOrdinata)
            {

                // An agent whose reference code equals its own code becomes a root by clearing
                // both reference codes. Without this, GetListaAgentiPiattaOrdinata would not pick
                // it as a root, because its reference matches a code in the list.
                if (ag.CodiceInternoDiRiferimento == ag.CodiceInterno)
                {

                    ag.CodiceInternoDiRiferimento = String.Empty;
                    ag.CodiceDiRiferimento = String.Empty;
                }

            }

            return ListaOrdinata;
        }

        public static bool IsMultiAgenteXUtente(IAmbiente ambiente)
        {

            // This exact installation and internal-code pair always gets false, before the type
            // rule below is applied.
            if ((ambiente.UtenteCorrente.CodiceInstallazione == "RI2011") && (ambiente.UtenteCorrente.CodiceInterno == "60"))
            {
                return false;
            }
            // Otherwise every user type except Agente, Cliente and SuperAdmin counts as
            // multi-agent; for example Capoarea, Supervisore and SuperUser return true.
            return ((ambiente.UtenteCorrente.TipoUtente != TipoUtente.Agente) && ((ambiente.UtenteCorrente.TipoUtente != TipoUtente.Cliente) && (ambiente.UtenteCorrente.TipoUtente != TipoUtente.SuperAdmin)));
        }

        /// <summary>
        /// ordina la lista che gli passo per restituire le linee di uno stesso cliente 
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="utente"></param>
        /// <returns></returns>
        public static List<Agente> GetListaAgentiPiattaOrdinata1(List<Agente> ListaGrezza)
        {

            List<Agente> ListaOrdinata = new List<Agente>();

            // Roots are agents with a valued code whose reference code is empty or equal to their
            // own code, ordered by Codice.
            List<Agente> leBasi = ListaGrezza.Where(x => (Utility.IsCodiceValorizzato(x.CodiceInterno)) && ((!Utility.IsCodiceValorizzato(x.CodiceInternoDiRiferimento)) || (x.CodiceInternoDiRiferimento == x.CodiceInterno))).OrderBy(x => x.Codice).ToList();
            if (leBasi.Count() == 0)
            {
                // If no agent qualifies as root, every agent is used as a root in its original
                // order.
                leBasi = ListaGrezza;
            }
            foreach (Agente aBase in leBasi)
            {
                // Livello is written into the shared Agente objects, so the items of the input
                // list carry the computed depth after the call.
                aBase.Livello = 0;
                ListaOrdinata.Add(aBase);


                //aggiungi i figli ricorsivamente
                AggiungiFigli(aBase, ListaGrezza, ref ListaOrdinata);


            }
            return ListaOrdinata;
        }


        /// <summary>
        /// ordina la lista che gli passo per restituire le linee di uno stesso cliente 
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="utente"></param>
        /// <returns></returns>
        public static List<Agente> GetListaAgentiPiattaOrdinata(List<Agente> ListaGrezza)
        {

            List<Agente> ListaOrdinata = new List<Agente>();

            // Roots here are agents whose reference code matches no CodiceInterno in the list,
            // ordered by Descrizione; a parent missing from the list therefore turns its children
            // into roots. An agent referencing itself does not pass this test, which is why
            // GetListaAgentiPiattaXutente clears such references first.
            List<Agente> leBasi = ListaGrezza.Where(x => !ListaGrezza.Any(y => y.CodiceInterno == x.CodiceInternoDiRiferimento)).OrderBy(z => z.Descrizione).ToList<Agente>();
            if (leBasi.Count() == 0)
            {
                // With no root found, for example when every agent's parent is present because the
                // references form a cycle, all agents are used as roots.
                leBasi = ListaGrezza;
            }
            foreach (Agente aBase in leBasi)
            {
                // As in the numbered variant, depth starts at 0 on the root and grows by one per
                // level through AggiungiFigli.
                aBase.Livello = 0;
                ListaOrdinata.Add(aBase);


                //aggiungi i figli ricorsivamente
                AggiungiFigli(aBase, ListaGrezza, ref ListaOrdinata);


            }
            return ListaOrdinata;
        }

        /// <summary>
        /// aggiunge ricorsivamente i figli del padre passato e plana la lista 
        /// </summary>
        /// <param name="padre"></param>
        /// <param name="ListaGrezza"></param>
        /// <param name="laOrdinata"></param>
        static internal void AggiungiFigli(Agente padre, List<Agente> ListaGrezza, ref List<Agente> laOrdinata)
        {
            // Children are agents that reference padre but are not padre itself, ordered by
            // Descrizione. Example: A as root, B referencing A and C referencing B yields A
            // (Livello 0), B (1), C (2), with C placed right after B.
            foreach (Agente figlio in ListaGrezza.Where(x => x.CodiceInternoDiRiferimento == padre.CodiceInterno && x.CodiceInterno != padre.CodiceInterno).OrderBy(x => x.Descrizione).ToList<Agente>())
            {
                // An agent already in the ordered list is skipped; this keeps duplicates out and
                // stops the recursion when references form a cycle.
                if (laOrdinata.Where(x => x.CodiceInterno == figlio.CodiceInterno).FirstOrDefault() == null)
                {
                    // Depth is the parent's Livello plus one and is stored on the shared Agente
                    // object before it is appended and descended into.
                    figlio.Livello = padre.Livello + 1;
                    laOrdinata.Add(figlio);
                    AggiungiFigli(figlio, ListaGrezza, ref laOrdinata);
                }
            }

        }

        public static List<Agente> GetListaCapiArea(IAmbiente Ambiente)
        {
            List<Agente> ListaCapiArea = new List<Agente>();
            // Works on the detailed list for the current user, where every agent has a non-null
            // AgenteDiRiferimento after parent linking.
            List<Agente> tutti = GetListaDettagliataAgenti(Ambiente, Ambiente.UtenteCorrente);

            foreach (Agente age in tutti)
            {
                // An agent is a capo area when at least one other agent names it as parent; a
                // self-reference alone does not count. The scan runs over the whole list for each
                // agent.
                if (tutti.Where(x => x.AgenteDiRiferimento.CodiceInterno == age.CodiceInterno && x.CodiceInterno != age.CodiceInterno).Count() > 0)
                {
                    ListaCapiArea.Add(age);
                }
            }
            return ListaCapiArea;
        }

        /// <summary>
        /// cerca se l'agente specificato nella lista degli
        /// agenti dell'utente e crea la chiave a partire dal codice 
        /// </summary>
        /// <param name="ListaAgenti"></param>
        /// <returns></returns>
        public static bool IsAgenteCapoArea(IAmbiente Ambiente, Utente utente, Agente agente)
        {
            // GetUtente uses this result to choose between Capoarea and Agente for a
            // non-supervisor agent.
            return Ambiente.SoggettoDAL.IsAgenteCapoArea(utente, agente);
        }

        #endregion

        #region gestione clienti
        public static Cliente GetClienteFromUtente(IAmbiente Ambiente, Utente utente)
        {
            // GetUtente calls this only when no agent was found; a null result makes a
            // non-supervisor a generic user.
            return Ambiente.SoggettoDAL.GetClienteFromUtente(utente);
        }

        #endregion


        #region RUOLI UTENTE
        /// <summary>
        /// restituisce il ruolo dell'utente, attualmente sempre vuoto 
        /// </summary>
        /// <param name="utente"></param>
        /// <returns></returns>
        public static string GetRuoloXUtente(IAmbiente Ambiente, Utente utente)
        {
            // Returns an empty string for every user; neither argument is read.
            return String.Empty;
        }
        #endregion

        #region Ricerca Informazioni Aggiuntive sull'utente per accesso via web 
        /// <summary>
        /// aggiunge all'utente le informazioni più di dettaglio 
        /// dal valore che c'è nel tipo di utente 
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="utente"></param>
        public static void GetDatiAggiuntivi(IAmbiente Ambiente, ref Utente utente)
        {
            // The ref is forwarded, so the data layer may fill the existing instance or replace it
            // with a new one that GetUtente then returns.
            Ambiente.SoggettoDAL.GetDatiAggiuntivi(ref utente);
        }

        #endregion


        #region autenticazione 
        /// <summary>
        /// controlla se una coppia di password e nome utente è valida per il login 
        /// </summary>
        /// <param name="codiceUtente"></param>
        /// <param name="password"></param>
        /// <returns>se è valida la login restituisce true, altrimenti false </returns>
        public static bool IsUtenteAutenticato(IAmbiente Ambiente, string codiceSocietario, string codiceUtente, string password)
        {
            Utente utente = null;
            // Authentication reuses the base-data lookup: an unknown user gives false, otherwise
            // the given password must equal the stored Password under C# string equality, which is
            // ordinal and case-sensitive. Example: "Abc" does not match a stored "abc".
            utente = GetDatiDiBase(Ambiente, codiceSocietario, codiceUtente);
            if (utente == null)
            {
                return false;
            }
            else
            {
                return (password == utente.Password);
            }
        }
        #endregion
        #region Gestione Indirizzo o multilocation

        /// <summary>
        /// Prende l'indirizzo di fatturazione dal dal Cliente Di Documento,
        /// se non c'è prende l'indirizzo di Sede Legale
        /// Se non esiste ..
        /// </summary>
        /// <param name="Ambiente">Ambiente</param>
        /// <returns>Ritorna l'indirizzo per la fatturazione</returns>
        /// 
        public static Indirizzo GetIndirizzoFatturazioneCliente(IAmbiente Ambiente, Cliente pCliente)
        {
            List<Indirizzo> listaIndirizziClienteDocumento = new List<Indirizzo>();
            List<Indirizzo> listaIndirizziCliente = new List<Indirizzo>();
            ParametroRicercaStringa ricercaPerIndirizzoCliente = null;

            // Addresses are fetched without a text filter and without limiting to shipping
            // addresses, then only those flagged IsUsatoXFatture are kept. pCliente must be
            // non-null, since its CodiceInterno is read directly.
            listaIndirizziCliente = Ambiente.SoggettoDAL.GetListaIndirizziCliente(pCliente.CodiceInterno, ricercaPerIndirizzoCliente, false, null, null, null, null, null, null).Where(indirizzo => indirizzo.IsUsatoXFatture == true).ToList();

            if (listaIndirizziCliente.Count > 0)
            {
                // The first flagged address in data-layer order is returned; null when no address
                // is flagged for invoices.
                return listaIndirizziCliente[0];
            }

            return null;
        }

        public static Indirizzo GetIndirizzoSedeLegaleCliente(IAmbiente Ambiente, Cliente pCliente)
        {
            List<Indirizzo> listaIndirizziClienteDocumento = new List<Indirizzo>();
            List<Indirizzo> listaIndirizziCliente = new List<Indirizzo>();
            ParametroRicercaStringa ricercaPerIndirizzoCliente = null;

            // Same lookup as the billing address but keeping addresses flagged IsSedeLegale;
            // RecuperaIndirizzoClienteDaTicket uses this result as the base of a new address.
            listaIndirizziCliente = Ambiente.SoggettoDAL.GetListaIndirizziCliente(pCliente.CodiceInterno, ricercaPerIndirizzoCliente, false, null, null, null, null, null, null).Where(indirizzo => indirizzo.IsSedeLegale == true).ToList();

            if (listaIndirizziCliente.Count > 0)
            {
                return listaIndirizziCliente[0];
            }

            return null;
        }

        #endregion

        #region Filtro

        public static void GetListaClientiFiltrataPer(List<Cliente> listaDaFiltrare, string filtro, ref List<Cliente> listaFiltata)
        {
            // \W matches every non-word character, so spaces and punctuation are stripped from
            // both the filter and each field before comparison, and both are upper-cased.
            Regex sanitizer = new Regex(@"\W");
            // Example: filter "via roma, 12" becomes "VIAROMA12" and matches a field "Via Roma
            // 12/A", which becomes "VIAROMA12A". A filter that is empty after stripping matches
            // every client, since Contains("") is true.
            filtro = sanitizer.Replace(filtro, "").ToUpper();

            foreach (Cliente cliente in listaDaFiltrare)
            {
                // A client is appended when any identity field or any field of the selected or
                // registered-office address contains the filter. Address blocks are skipped when
                // their object is null, but every compared string must be non-null because
                // Regex.Replace throws on null input.
                if (sanitizer.Replace(cliente.RagioneSociale,"").ToUpper().Contains(filtro) ||
                    sanitizer.Replace(cliente.Codice, "").ToUpper().Contains(filtro) ||
                    sanitizer.Replace(cliente.PartitaIVA, "").ToUpper().Contains(filtro) ||
                    sanitizer.Replace(cliente.CodiceFiscale, "").ToUpper().Contains(filtro) ||
                    (cliente.IndirizzoSelezionato != null &&
                    (
                    sanitizer.Replace(cliente.IndirizzoSelezionato.IndirizzoEsteso, "").ToUpper().Contains(filtro) ||
                    sanitizer.Replace(cliente.IndirizzoSelezionato.IndirizzoCompleto, "").ToUpper().Contains(filtro) ||
                    sanitizer.Replace(cliente.IndirizzoSelezionato.Comune, "").ToUpper().Contains(filtro) ||
                    sanitizer.Replace(cliente.IndirizzoSelezionato.CAP.ToString(), "").ToUpper().Contains(filtro) ||
                    sanitizer.Replace(cliente.IndirizzoSelezionato.Citta, "").ToUpper().Contains(filtro))
                     ) ||
                    (cliente.IndirizzoSedeLegale != null &&
                    (
                    sanitizer.Replace(cliente.IndirizzoSedeLegale.IndirizzoEsteso, "").ToUpper().Contains(filtro) ||
                    sanitizer.Replace(cliente.IndirizzoSedeLegale.IndirizzoCompleto, "").ToUpper().Contains(filtro) ||
                    sanitizer.Replace(cliente.IndirizzoSedeLegale.Comune, "").ToUpper().Contains(filtro) ||
                    sanitizer.Replace(cliente.IndirizzoSedeLegale.CAP.ToString(), "").ToUpper().Contains(filtro) ||
                    sanitizer.Replace(cliente.IndirizzoSedeLegale.Citta, "").ToUpper().Contains(filtro))
                     )
                    )
                        listaFiltata.Add(cliente);
            }
            // Matches are appended to listaFiltata, which the caller must create beforehand;
            // entries already in it are kept.
            return;
        }

        public static void GetListaClientiFiltrataPer(List<Cliente> listaDaFiltrare, string filtro, ref List<Cliente> listaFiltrata, bool IsORorAND)
        {
            Regex rex;
            string[] StringheDaCercare = null;
            if (!string.IsNullOrEmpty(filtro))
            {
                // The pattern matches any character other than *, # and word characters; it is
                // handed to Utility.IsStringRegEx together with each field and each search term.
                rex = new Regex(@"[^*#\w]");

                filtro = filtro.Trim().ToUpper();
                // Commas split the filter into several terms; spaces around a comma stay in the
                // terms, since only the whole filter is trimmed. Example: "ROSSI,MILANO" gives
                // "ROSSI" and "MILANO".
                if (filtro.Contains(","))
                {
                    StringheDaCercare = filtro.Split(new Char[] { ',' });
                }
                else
                {
                    // Without a comma the whole trimmed, upper-cased filter is the only term.
                    StringheDaCercare = new string[1];
                    StringheDaCercare[0] = filtro;
                }

                // Unlike the three-argument overload, the result list is replaced rather than
                // appended to. A null or empty filter skips everything and leaves listaFiltrata as
                // the caller passed it.
                listaFiltrata = new List<Cliente>();

                if (IsORorAND)
                {
                    // OR mode: a client is kept if any single term matches any identity field,
                    // Descrizione, or any field of its selected or registered-office address,
                    // including region, nation and address description.
                    listaFiltrata = listaDaFiltrare.Where(c =>
                                    StringheDaCercare.Any(stringaSingolaDaCercare =>
                                    Utility.IsStringRegEx(c.RagioneSociale, stringaSingolaDaCercare, rex) ||
                                        Utility.IsStringRegEx(c.Codice, stringaSingolaDaCercare, rex) ||
                                        Utility.IsStringRegEx(c.PartitaIVA, stringaSingolaDaCercare, rex) ||
                                        Utility.IsStringRegEx(c.CodiceFiscale, stringaSingolaDaCercare, rex) ||
                            Utility.IsStringRegEx(c.Descrizione, stringaSingolaDaCercare, rex) ||
                            (c.IndirizzoSelezionato != null &&
                                                        (
                                                        Utility.IsStringRegEx(c.IndirizzoSelezionato.IndirizzoEsteso, stringaSingolaDaCercare, rex) ||
                                Utility.IsStringRegEx(c.IndirizzoSelezionato.IndirizzoCompleto, stringaSingolaDaCercare, rex) ||
                                Utility.IsStringRegEx(c.IndirizzoSelezionato.Comune, stringaSingolaDaCercare, rex) ||
                                Utility.IsStringRegEx(c.IndirizzoSelezionato.CAP, stringaSingolaDaCercare, rex) ||
                                Utility.IsStringRegEx(c.IndirizzoSelezionato.Citta, stringaSingolaDaCercare, rex) ||
                                Utility.IsStringRegEx(c.IndirizzoSelezionato.Regione, stringaSingolaDaCercare, rex) ||
                                Utility.IsStringRegEx(c.IndirizzoSelezionato.Nazione, stringaSingolaDaCercare, rex) ||
                                Utility.IsStringRegEx(c.IndirizzoSelezionato.Descrizione, stringaSingolaDaCercare, rex))
                                                         ) ||
                                        (c.IndirizzoSedeLegale != null &&
                                                        (
                                                        Utility.IsStringRegEx(c.IndirizzoSedeLegale.IndirizzoEsteso, stringaSingolaDaCercare, rex) ||
                                Utility.IsStringRegEx(c.IndirizzoSedeLegale.IndirizzoCompleto, stringaSingolaDaCercare, rex) ||
                                Utility.IsStringRegEx(c.IndirizzoSedeLegale.Comune, stringaSingolaDaCercare, rex) ||
                                Utility.IsStringRegEx(c.IndirizzoSedeLegale.CAP, stringaSingolaDaCercare, rex) ||
                                Utility.IsStringRegEx(c.IndirizzoSedeLegale.Citta, stringaSingolaDaCercare, rex) ||
                                Utility.IsStringRegEx(c.IndirizzoSedeLegale.Regione, stringaSingolaDaCercare, rex) ||
                                Utility.IsStringRegEx(c.IndirizzoSedeLegale.Nazione, stringaSingolaDaCercare, rex) ||
                                Utility.IsStringRegEx(c.IndirizzoSedeLegale.Descrizione, stringaSingolaDaCercare, rex)))
                                        )).ToList();


                }
                else
                {
                    // AND mode: each term filters the survivors of the previous term, so the final
                    // list holds clients matched by every term, possibly each in a different
                    // field. Example: "ROSSI,MILANO" keeps a client whose name matches ROSSI and
                    // whose city matches MILANO.
                    foreach (string stringaSingolaDaCercare in StringheDaCercare)
                    {
                        listaFiltrata = new List<Cliente>();
                        foreach (Cliente cliente in listaDaFiltrare)
                        {
                            if (Utility.IsStringRegEx(cliente.RagioneSociale, stringaSingolaDaCercare, rex) ||
                                Utility.IsStringRegEx(cliente.Codice, stringaSingolaDaCercare, rex) ||
                                Utility.IsStringRegEx(cliente.PartitaIVA, stringaSingolaDaCercare, rex) ||
                                Utility.IsStringRegEx(cliente.CodiceFiscale, stringaSingolaDaCercare, rex) ||
                    Utility.IsStringRegEx(cliente.Descrizione, stringaSingolaDaCercare, rex) ||
                    (cliente.IndirizzoSelezionato != null &&
                    (
                    Utility.IsStringRegEx(cliente.IndirizzoSelezionato.IndirizzoEsteso, stringaSingolaDaCercare, rex) ||
                    Utility.IsStringRegEx(cliente.IndirizzoSelezionato.IndirizzoCompleto, stringaSingolaDaCercare, rex) ||
                    Utility.IsStringRegEx(cliente.IndirizzoSelezionato.Comune, stringaSingolaDaCercare, rex) ||
                    Utility.IsStringRegEx(cliente.IndirizzoSelezionato.CAP, stringaSingolaDaCercare, rex) ||
                    Utility.IsStringRegEx(cliente.IndirizzoSelezionato.Citta, stringaSingolaDaCercare, rex) ||
                    Utility.IsStringRegEx(cliente.IndirizzoSelezionato.Regione, stringaSingolaDaCercare, rex) ||
                    Utility.IsStringRegEx(cliente.IndirizzoSelezionato.Nazione, stringaSingolaDaCercare, rex) ||
                    Utility.IsStringRegEx(cliente.IndirizzoSelezionato.Descrizione, stringaSingolaDaCercare, rex))
                     ) ||
                    (cliente.IndirizzoSedeLegale != null &&
                    (
                    Utility.IsStringRegEx(cliente.IndirizzoSedeLegale.IndirizzoEsteso, stringaSingolaDaCercare, rex) ||
                    Utility.IsStringRegEx(cliente.IndirizzoSedeLegale.IndirizzoCompleto, stringaSingolaDaCercare, rex) ||
                    Utility.IsStringRegEx(cliente.IndirizzoSedeLegale.Comune, stringaSingolaDaCercare, rex) ||
                    Utility.IsStringRegEx(cliente.IndirizzoSedeLegale.CAP, stringaSingolaDaCercare, rex) ||
                    Utility.IsStringRegEx(cliente.IndirizzoSedeLegale.Citta, stringaSingolaDaCercare, rex) ||
                    Utility.IsStringRegEx(cliente.IndirizzoSedeLegale.Regione, stringaSingolaDaCercare, rex) ||
                    Utility.IsStringRegEx(cliente.IndirizzoSedeLegale.Nazione, stringaSingolaDaCercare, rex) ||
                    Utility.IsStringRegEx(cliente.IndirizzoSedeLegale.Descrizione, stringaSingolaDaCercare, rex))))
                                listaFiltrata.Add(cliente);
                        }
                        // Reassigning the parameter only narrows the source for the next term; the
                        // caller's list is untouched because it is not passed by ref.
                        listaDaFiltrare = listaFiltrata;
                    }
                }
            }
        }
        public static void GetListaClientiFiltrataPer(List<ClienteRidotto> listaDaFiltrare, string filtro, ref List<ClienteRidotto> listaFiltrata, bool IsORorAND)
        {
            Regex rex;
            string[] StringheDaCercare = null;
            if (!string.IsNullOrEmpty(filtro))
            {
                // Same pattern as the Cliente overload, passed on to Utility.IsStringRegEx for
                // every comparison.
                rex = new Regex(@"[^*#\w]");

                filtro = filtro.Trim().ToUpper();

                // Here both commas and spaces separate terms, and adjacent separators yield empty
                // entries: "ROSSI, MARIO" becomes "ROSSI", "" and "MARIO".
                StringheDaCercare = filtro.Split(new Char[] { ',', ' ' });

                listaFiltrata = new List<ClienteRidotto>();

                if (!IsORorAND)
                {
                    foreach (string stringaSingolaDaCercare in StringheDaCercare)
                    {
                        // AND mode: a reduced client is kept only if every term matches its Codice
                        // or Descrizione; RagioneSociale is not compared in this mode.
                        listaFiltrata = listaDaFiltrare.Where(c =>//logica and tra stringhe 
                            StringheDaCercare.All(x =>
                                            Utility.IsStringRegEx(c.Codice, x, rex) ||
                                            Utility.IsStringRegEx(c.Descrizione, x, rex)
                            )).ToList();
                    }
                }
                else
                {
                    // OR mode: a reduced client is kept if any term matches its RagioneSociale,
                    // Codice or Descrizione.
                    listaFiltrata = listaDaFiltrare.Where(c =>//logica or tra stringhe 
                            StringheDaCercare.Any(stringaSingolaDaCercare =>
                                Utility.IsStringRegEx(c.RagioneSociale, stringaSingolaDaCercare, rex) ||
                                            Utility.IsStringRegEx(c.Codice, stringaSingolaDaCercare, rex) ||
                                            Utility.IsStringRegEx(c.Descrizione, stringaSingolaDaCercare, rex)
                        )).ToList();
                }

            }
        }
        public static void GetListaClientiFiltrataPer(List<ClienteRidotto> listaDaFiltrare, string filtro, ref List<ClienteRidotto> listaFiltata)
        {
            Regex sanitizer = new Regex(@"\W");
            // Same stripping rule as the Cliente overload: non-word characters removed and text
            // upper-cased, so an empty stripped filter matches every entry.
            filtro = sanitizer.Replace(filtro, "").ToUpper();

            foreach (ClienteRidotto cliente in listaDaFiltrare)
            {
                // ClienteRidotto carries its address fields directly, so only the identity fields
                // plus IndirizzoEsteso, IndirizzoCompleto and Comune are compared; matches are
                // appended to the caller's list and all compared strings must be non-null.
                if (sanitizer.Replace(cliente.RagioneSociale, "").ToUpper().Contains(filtro) ||
                    sanitizer.Replace(cliente.Codice, "").ToUpper().Contains(filtro) ||
                    sanitizer.Replace(cliente.PartitaIVA, "").ToUpper().Contains(filtro) ||
                    sanitizer.Replace(cliente.CodiceFiscale, "").ToUpper().Contains(filtro) ||
                    sanitizer.Replace(cliente.IndirizzoEsteso, "").ToUpper().Contains(filtro) ||
                    sanitizer.Replace(cliente.IndirizzoCompleto, "").ToUpper().Contains(filtro) ||
                    sanitizer.Replace(cliente.Comune, "").ToUpper().Contains(filtro))
                    listaFiltata.Add(cliente);
            }
            return;
        }
        public static void GetListaIndirizziFiltrataPer(List<Indirizzo> listaDaFiltrare, string filtro, ref List<Indirizzo> listaFiltata)
        {
            Regex sanitizer = new Regex(@"\W");
            // The filter is normalised like the client filters; an empty stripped filter therefore
            // matches every address.
            filtro = sanitizer.Replace(filtro, "").ToUpper();

            foreach (Indirizzo destinazione in listaDaFiltrare)
            {
                // An address is appended when its code, description, CAP, province, address texts,
                // city, municipality or nation contains the filter; every compared string must be
                // non-null.
                if (sanitizer.Replace(destinazione.Codice, "").ToUpper().Contains(filtro) ||
                    sanitizer.Replace(destinazione.Descrizione, "").ToUpper().Contains(filtro) ||
                    sanitizer.Replace(destinazione.CAP.ToString(), "").ToUpper().Contains(filtro) ||
                    sanitizer.Replace(destinazione.Provincia, "").ToUpper().Contains(filtro) ||
                    sanitizer.Replace(destinazione.IndirizzoEsteso, "").ToUpper().Contains(filtro) ||
                    sanitizer.Replace(destinazione.IndirizzoCompleto, "").ToUpper().Contains(filtro) ||
                    sanitizer.Replace(destinazione.Citta, "").ToUpper().Contains(filtro) ||
                    sanitizer.Replace(destinazione.Comune, "").ToUpper().Contains(filtro) ||
                    sanitizer.Replace(destinazione.Citta, "").ToUpper().Contains(filtro) ||
                    sanitizer.Replace(destinazione.Nazione, "").ToUpper().Contains(filtro))
                    listaFiltata.Add(destinazione);
            }
            return;
        }

        #endregion

        public static bool IsIndirizzoSelezionatoCoerente(IAmbiente Ambiente, string CodiceInternoCliente, string CodiceIndirizzo, bool IsSoloXInvioMerce, ref List<Indirizzo> ListaIndirizziUtilizzabili)
        {

            // The ref list is always replaced with the client's usable addresses (only shipping
            // ones when IsSoloXInvioMerce), so the caller receives the candidates even when the
            // result is false.
            ListaIndirizziUtilizzabili = Ambiente.SoggettoDAL.GetListaIndirizziCliente(CodiceInternoCliente, null, IsSoloXInvioMerce, null, null, false, null, null, null);
            // True when at least one usable address has exactly CodiceIndirizzo as its Codice.
            return ListaIndirizziUtilizzabili.Where(x => x.Codice == CodiceIndirizzo).Count() > 0;
        }



        public static Cliente GetClienteDiDefault(IAmbiente ambiente)
        {
            Cliente ClienteDefault = null;
            List<string> ListaClientiDiDefault = ambiente.ParametriDAL.ClientiDiDefault;
            // A null or empty configured list gives a null client without any lookup.
            if (ListaClientiDiDefault == null)
            {
                return ClienteDefault;
            }
            else
            {
                if (!ListaClientiDiDefault.Any())
                {
                    return ClienteDefault;
                }
            }

            // Only the first configured code is used, looked up with IsClienteModello true; that
            // lookup may still return null.
            string codiceInternoCliente = ListaClientiDiDefault.FirstOrDefault();
            ClienteDefault = GetClienteFromCodice(ambiente, codiceInternoCliente, true);
            return ClienteDefault;
        }

        public static List<Cliente> GetListaClientiDiDefault(IAmbiente Ambiente)
        {
            List<Cliente> ListaClientiDiDefault = new List<Cliente>();

            // ClientiDiDefault is iterated without a null check, so it must be non-null here,
            // unlike in GetClienteDiDefault.
            foreach (string codiceCliente in Ambiente.ParametriDAL.ClientiDiDefault)
            {
                // Codes that resolve to no client are skipped, so the result can be shorter than
                // the configured list.
                Cliente cli = GetClienteFromCodice(Ambiente, codiceCliente, true);
                if (cli != null)
                {
                    ListaClientiDiDefault.Add(cli);
                }
            }

            return ListaClientiDiDefault;
        }


        public static bool IsClienteDiDefault(string codice)
        {
            // Reads the parameters through the static Ambiente.ambienteCorrente rather than an
            // argument; a null list means no default client.
            List<string> ListaClientiDiDefault = Ambiente.ambienteCorrente.ParametriDAL.ClientiDiDefault;
            if (ListaClientiDiDefault == null)
            {
                return false;
            }

            // The match is exact and case-sensitive on the whole code.
            return ListaClientiDiDefault.Any(i => i == codice);

        }



        public static AgenteEsternoMyMB GetAgenteEsterno(IAmbiente Ambiente, string CodiceAgenteEsterno)
        {

            // Queried as SuperAdmin with only the external agent code set; returns the first
            // match, or null when none.
            return Ambiente.SoggettoDAL.GetAgentiEsterni(null, Entity.TipoUtente.SuperAdmin, CodiceAgenteEsterno, null).FirstOrDefault();
        }
        public static void SetAgenteEsterno(IAmbiente Ambiente, AgenteEsternoMyMB ae)
        {

            // Upsert keyed on CodiceAgenteEsterno: an existing record is updated with ae,
            // otherwise ae is inserted.
            AgenteEsternoMyMB aeDaUpdatare = Ambiente.SoggettoDAL.GetAgentiEsterni(null, Entity.TipoUtente.SuperAdmin, ae.CodiceAgenteEsterno, null).FirstOrDefault();
            if (aeDaUpdatare != null)
            {
                Ambiente.SoggettoDAL.UpdateAgenteEsterno(ae);

            }
            else
            {

                Ambiente.SoggettoDAL.InsertAgenteEsterno(ae);
            }

        }



        public static void SetUtenteXCliente(IAmbiente Ambiente, string CodiceInternoCliente, string CodiceInternoUtente, string CodiceUtente, string Descrizione, bool IsBloccato, string Password)
        {

            // The user is looked up by internal code as SuperAdmin. An existing user whose Codice
            // differs from CodiceUtente is being renamed, and the old code is kept so external
            // agents can be repointed at the end.
            Utente ute = Ambiente.SoggettoDAL.GetUtenti(CodiceInternoUtente, null, Entity.TipoUtente.SuperAdmin, null, null).FirstOrDefault();
            bool IsNuovoUser = false;
            string CodiceUtenteDaSostituire = string.Empty;
            if (ute != null && ute.Codice != CodiceUtente)
            {
                IsNuovoUser = true;
                CodiceUtenteDaSostituire = ute.Codice;
            }

            Utente ut = null;
            if (ute == null)
            {
                // A new user is created as a client with point of sale "0" and the configured
                // default client role, falling back to "0" when that parameter is empty.
                ut = new Utente();
                ut.Codice = CodiceUtente;
                ut.CodiceInterno = CodiceInternoUtente;
                ut.CodicePuntoVendita = "0";
                ut.Ruolo = Ambiente.ParametriDAL.CodiceRuoloDefaultXClienti;
                if (String.IsNullOrEmpty(ut.Ruolo))
                {
                    ut.Ruolo = "0";
                }
                ut.TipoUtente = Entity.TipoUtente.Cliente;
                ut.IsSuperUser = false;
                ut.IsSupervisore = false;
                ut.Password = Password;
                ut.Descrizione = Descrizione;
                ut.IsBloccato = IsBloccato;
                Ambiente.SoggettoDAL.InsertUtente(ut);

            }
            else
            {
                // An existing user is forced to Cliente type, loses the superuser and supervisor
                // flags, and gets the new code, password, description and blocked state; its role
                // and point of sale are left as stored.
                ut = ute;
                ut.Codice = CodiceUtente;
                ut.TipoUtente = Entity.TipoUtente.Cliente;
                ut.IsSuperUser = false;
                ut.IsSupervisore = false;
                ut.Password = Password;
                ut.Descrizione = Descrizione;
                ut.IsBloccato = IsBloccato;
                Ambiente.SoggettoDAL.UpdateUtente(ut);
            }



            bool IsDaInserirXCliente = false;
            if (ute != null)
            {
                // The flag is true when the user-client link already exists; a new user never has
                // one, so the link is always inserted for it.
                IsDaInserirXCliente = Ambiente.SoggettoDAL.GetUtentiXClienti(CodiceInternoUtente, CodiceInternoCliente, null).Count() > 0;
            }
            if (!IsDaInserirXCliente)
            {
                // The link between user and client is inserted once; an existing link is left as
                // it is.
                Ambiente.SoggettoDAL.InsertUtenteXCliente(CodiceInternoUtente, CodiceInternoCliente);

            }
            if (IsNuovoUser)
            {
                string CodiceUtenteNuovo = CodiceUtente;
                // After a rename, every external agent bound to the old user code is moved to the
                // new code and the internal code, keeping it attached to the same user.
                List<AgenteEsternoMyMB> agentiEsterni = Ambiente.SoggettoDAL.GetAgentiEsterni(CodiceUtenteDaSostituire, Entity.TipoUtente.SuperAdmin, null, null);
                foreach (AgenteEsternoMyMB ae in agentiEsterni)
                {
                    ae.CodiceUtente = CodiceUtenteNuovo;
                    ae.CodiceUtenteInterno = CodiceInternoUtente;
                    Ambiente.SoggettoDAL.UpdateAgenteEsterno(ae);
                }
            }

        }

        #region creazione codice utente + codice utente interno 

        public static string GetCodiceUtenteInternoAutogenerato(IAmbiente Ambiente)
        {

            // Internal user codes are the next value of the OCUSER numerator, returned as a
            // string.
            return Ambiente.UtilityDAL.GetNumeratoreNextVal("OCUSER").ToString();


        }

        public static string GetCodiceUtenteAutogenerato(IAmbiente Ambiente, string CodiceCliente)
        {

            // The code is the configured prefix plus either the next ORUSER numerator value or the
            // client code. Example: prefix "R" with numerator 42 gives "R42"; with the client-code
            // option and client "C001" it gives "RC001".
            string ParteFissa = Ambiente.ParametriDAL.PrefissoGenerazioneRuser;

            if (!Ambiente.ParametriDAL.IsUsaCodiceClienteInGenerazioneRuser)
            {
                int ParteProgressiva = Ambiente.UtilityDAL.GetNumeratoreNextVal("ORUSER");
                ParteFissa = ParteFissa + ParteProgressiva.ToString();
            }
            else
            {
                ParteFissa = ParteFissa + CodiceCliente;
            }

            return ParteFissa;
        }

        #endregion

        #region Cliente

        public static Cliente GetClienteDaPartitaIvaOCodiceFiscale(IAmbiente Ambiente, string partitaIva, string codiceFiscale)
        {
            Cliente cliente = null;

            // Both the fiscal code and the VAT number are passed as exact-match filters to the
            // data-layer search.
            ParametroRicercaStringa ParametroCF = new ParametroRicercaStringa(codiceFiscale, TipoRicercaStringa.Uguale);
            ParametroRicercaStringa ParametroPIVA = new ParametroRicercaStringa(partitaIva, TipoRicercaStringa.Uguale);

            List<Cliente> ListaRet = Ambiente.SoggettoDAL.GetListaClienti(null, null, null, null, null, null, ParametroCF, ParametroPIVA, ParametroPIVA, null, null, true, false, "", false);

            if (ListaRet.Count() > 0)
            {
                // The first client returned is the result; with no match the method returns null.
                cliente = ListaRet.FirstOrDefault();
            }
            return cliente;
        }

        #endregion
        #region inoltro nuovo cliente
        /// <summary>
        /// Inoltro Nuovo Cliente
        /// </summary>
        /// <param name="tt"></param>
        /// <returns></returns>
        /// 
        public static Cliente RecuperaClienteIndirizziDaTicket(IAmbiente Ambiente, TestataTicket tt)
        {
            // The default client is the template: its values stay wherever the ticket leaves a
            // field empty.
            Cliente ClienteDefinitivo = GetClienteDiDefault(Ambiente);

            // Field definitions of the SchedaClienteB2B form are cloned before filling, so ticket
            // values go into copies and the definitions returned by GetFieldsOfGUI are not
            // altered.
            List<FieldGUI> ListaFieldGuiDaTicket = GestioneUtility.GetFieldsOfGUI(Ambiente, "SchedaClienteB2B", true);

            if (((ClienteDefinitivo != null)) && (Utility.IsCodiceValorizzato(ClienteDefinitivo.Codice) && (tt != null)))
            {
                List<FieldGUI> ListaFieldsDaTicket = new List<FieldGUI>();

                foreach (FieldGUI fg in ListaFieldGuiDaTicket)
                {
                    ListaFieldsDaTicket.Add(fg.Clone() as FieldGUI);
                }

                // The cloned fields receive the ticket's values in place through the ref list.
                GestioneTicket.FillFieldGUIByTestataTicket(tt, ref ListaFieldsDaTicket);

                // The filled fields are mapped onto a new Cliente; a null mapping leaves the
                // default client as loaded.
                Cliente ClienteTicket = GestioneUtility.GetEntityFromGenericData(null, typeof(Cliente), ListaFieldsDaTicket, false) as Cliente;

                if (ClienteTicket != null)
                {
                    // Ticket values are overlaid on the default client object itself, which is
                    // then marked with IsProvvisorioODefinitivo true.
                    GetClienteDefinitivo(ref ClienteDefinitivo, ClienteTicket);
                    ClienteDefinitivo.IsProvvisorioODefinitivo = true;
                    // recupera sede legale 
                    ClienteDefinitivo.IndirizzoSedeLegale.Codice = "1";
                    Indirizzo indirizzoSede = new Indirizzo();
                    indirizzoSede = ClienteDefinitivo.IndirizzoSedeLegale;
                    // The registered office receives code "1" and then the ticket's address
                    // values; the default client must carry a non-null IndirizzoSedeLegale.
                    // InsertNuovoIndirizzoCliente later replaces that code with a generated one.
                    GetIndirizzoDefinitivo(ref indirizzoSede, ClienteTicket.IndirizzoSedeLegale);
                    ClienteDefinitivo.IndirizzoSedeLegale = indirizzoSede;
                }
            }
            // Without a default client with a valued code, or without a ticket, the default client
            // (possibly null) is returned unchanged.
            return ClienteDefinitivo;
        }

        /// <summary>
        /// Informazinoni indirizzo da Ticket
        /// </summary>
        /// <param name="tt"></param>
        /// <returns></returns>
        public static Indirizzo RecuperaIndirizzoClienteDaTicket(IAmbiente Ambiente, TestataTicket tt, string CodiceInternoCliente)
        {
            Indirizzo indirizzoDestinazione = null;
            // The new address is based on the client's registered office; a missing client, office
            // or ticket gives null.
            Cliente c = GestioneSoggetto.GetClienteFromCodiceInterno(Ambiente, CodiceInternoCliente);
            if (c != null && Utility.IsCodiceValorizzato(c.Codice))
            {
                Indirizzo IndirizzoSedeLegaleCliente = GetIndirizzoSedeLegaleCliente(Ambiente, c);

                List<FieldGUI> ListaFieldGuiDaTicket = GestioneUtility.GetFieldsOfGUI(Ambiente, "SchedaIndirizzoB2B", true);
                if (((IndirizzoSedeLegaleCliente != null)) && (Utility.IsCodiceValorizzato(IndirizzoSedeLegaleCliente.Codice) && (tt != null)))
                {
                    List<FieldGUI> ListaFieldsDaTicket = new List<FieldGUI>();

                    foreach (FieldGUI fg in ListaFieldGuiDaTicket)
                    {
                        // Fields of the SchedaIndirizzoB2B form are cloned before the ticket fills
                        // them, as in RecuperaClienteIndirizziDaTicket.
                        ListaFieldsDaTicket.Add(fg.Clone() as FieldGUI);
                    }

                    GestioneTicket.FillFieldGUIByTestataTicket(tt, ref ListaFieldsDaTicket);

                    // The filled fields are mapped onto a new Indirizzo, which
                    // GetIndirizzoDefinitivo requires to be non-null.
                    Indirizzo IndirizzoTicket = GestioneUtility.GetEntityFromGenericData(null, typeof(Indirizzo), ListaFieldsDaTicket, false) as Indirizzo;

                    Indirizzo indirizzoDefinitivo = new Indirizzo();
                    // The merge writes into the freshly fetched registered-office object, so the
                    // returned address keeps that office's code and data wherever the ticket is
                    // empty.
                    indirizzoDefinitivo = IndirizzoSedeLegaleCliente;
                    GetIndirizzoDefinitivo(ref indirizzoDefinitivo, IndirizzoTicket);
                    indirizzoDestinazione = indirizzoDefinitivo;
                }
            }
            return indirizzoDestinazione;
        }


        /// <summary>
        /// GetClienteDefinitivo
        /// </summary>
        /// <param name="ClienteDefinitivo"></param>
        /// <param name="ClienteTicket"></param>
        public static void GetClienteDefinitivo(ref Cliente ClienteDefinitivo, Cliente ClienteTicket)
        {
            // A null ticket client leaves the target untouched.
            if (ClienteTicket == null)
                return;

            if (ClienteDefinitivo == null)
            {
                // A null target simply becomes the ticket client object itself, with no
                // field-by-field copy.
                ClienteDefinitivo = ClienteTicket;
                return;
            }

            // Ticket values win only when valued: codes via Utility.IsCodiceValorizzato, amounts
            // when greater than zero, dates when HasValue, other strings when non-empty, so an
            // empty ticket field never blanks the template.
            if (Utility.IsCodiceValorizzato(ClienteTicket.CodiceInterno))
                ClienteDefinitivo.CodiceInterno = ClienteTicket.CodiceInterno;

            if (Utility.IsCodiceValorizzato(ClienteTicket.Codice))
                ClienteDefinitivo.Codice = ClienteTicket.Codice;

            if (Utility.IsCodiceValorizzato(ClienteTicket.CodiceFiscale))
                ClienteDefinitivo.CodiceFiscale = ClienteTicket.CodiceFiscale;

            if (Utility.IsCodiceValorizzato(ClienteTicket.Cognome))
                ClienteDefinitivo.Cognome = ClienteTicket.Cognome;

            // isPersonaFisicaOGiuridica is the one field copied unconditionally, so the ticket
            // always decides person versus company.
            ClienteDefinitivo.isPersonaFisicaOGiuridica = ClienteTicket.isPersonaFisicaOGiuridica;

            if (Utility.IsCodiceValorizzato(ClienteTicket.Nome))
                ClienteDefinitivo.Nome = ClienteTicket.Nome;

            if (Utility.IsCodiceValorizzato(ClienteTicket.PartitaIVA))
                ClienteDefinitivo.PartitaIVA = ClienteTicket.PartitaIVA;

            if (Utility.IsCodiceValorizzato(ClienteTicket.PartitaIVACee))
                ClienteDefinitivo.PartitaIVACee = ClienteTicket.PartitaIVACee;

            if (Utility.IsCodiceValorizzato(ClienteTicket.RagioneSociale))
                ClienteDefinitivo.RagioneSociale = ClienteTicket.RagioneSociale;
            // Amounts of zero or less count as not given. Example: AmmontareFido 0 keeps the
            // template value, 5000 replaces it.
            if (ClienteTicket.AmmontareFido > 0)
                ClienteDefinitivo.AmmontareFido = ClienteTicket.AmmontareFido;

            if (ClienteTicket.AmmontareSogliaXIVA > 0)
                ClienteDefinitivo.AmmontareSogliaXIVA = ClienteTicket.AmmontareSogliaXIVA;

            if (Utility.IsCodiceValorizzato(ClienteTicket.CashFlow))
                ClienteDefinitivo.CashFlow = ClienteTicket.CashFlow;

            if (Utility.IsCodiceValorizzato(ClienteTicket.CategoriaAttivita))
                ClienteDefinitivo.CategoriaAttivita = ClienteTicket.CategoriaAttivita;

            if (Utility.IsCodiceValorizzato(ClienteTicket.CategoriaCertificazioneISO))
                ClienteDefinitivo.CategoriaCertificazioneISO = ClienteTicket.CategoriaCertificazioneISO;

            if (Utility.IsCodiceValorizzato(ClienteTicket.CategoriaScontoCliente))
                ClienteDefinitivo.CategoriaScontoCliente = ClienteTicket.CategoriaScontoCliente;

            if (Utility.IsCodiceValorizzato(ClienteTicket.CategoriaEconomica))
                ClienteDefinitivo.CategoriaEconomica = ClienteTicket.CategoriaEconomica;

            if (Utility.IsCodiceValorizzato(ClienteTicket.CategoriaProvvigionale))
                ClienteDefinitivo.CategoriaProvvigionale = ClienteTicket.CategoriaProvvigionale;

            if (Utility.IsCodiceValorizzato(ClienteTicket.CodiceAssicurazioneXAssicurazioneCredito))
                ClienteDefinitivo.CodiceAssicurazioneXAssicurazioneCredito = ClienteTicket.CodiceAssicurazioneXAssicurazioneCredito;

            if (Utility.IsCodiceValorizzato(ClienteTicket.CodiceEsterno))
                ClienteDefinitivo.CodiceEsterno = ClienteTicket.CodiceEsterno;

            if (Utility.IsCodiceValorizzato(ClienteTicket.CodiceInternoAnagraficoAssicurazioneCredito))
                ClienteDefinitivo.CodiceInternoAnagraficoAssicurazioneCredito = ClienteTicket.CodiceInternoAnagraficoAssicurazioneCredito;

            if (Utility.IsCodiceValorizzato(ClienteTicket.CodiceNumeratoreContabilita))
                ClienteDefinitivo.CodiceNumeratoreContabilita = ClienteTicket.CodiceNumeratoreContabilita;

            if (Utility.IsCodiceValorizzato(ClienteTicket.CodiceRiferimentoCliente))
                ClienteDefinitivo.CodiceRiferimentoCliente = ClienteTicket.CodiceRiferimentoCliente;

            if (ClienteTicket.DataAperturaFido.HasValue)
                ClienteDefinitivo.CodiceInterno = ClienteTicket.CodiceInterno;

            if (ClienteTicket.DataRevocaFido.HasValue)
                ClienteDefinitivo.DataRevocaFido = ClienteTicket.DataRevocaFido;

            // Free-text fields use string.IsNullOrEmpty instead of the code check, so any
            // non-empty text from the ticket replaces the template.
            if (!string.IsNullOrEmpty(ClienteTicket.DescrizioneClienteNelGruppo))
                ClienteDefinitivo.DescrizioneClienteNelGruppo = ClienteTicket.DescrizioneClienteNelGruppo;

            // A nullable percentage is copied whenever the ticket has one, including zero.
            if (ClienteTicket.PercentualeRicaricoXImballo != null)
                ClienteDefinitivo.PercentualeRicaricoXImballo = ClienteTicket.PercentualeRicaricoXImballo;

            if (!string.IsNullOrEmpty(ClienteTicket.RaggruppamentoXImballo))
                ClienteDefinitivo.RaggruppamentoXImballo = ClienteTicket.RaggruppamentoXImballo;

            if (!string.IsNullOrEmpty(ClienteTicket.StampaSottoRighe))
                ClienteDefinitivo.StampaSottoRighe = ClienteTicket.StampaSottoRighe;

        }

        /// <summary>
        /// GetIndirizzoDefinitivo
        /// </summary>
        /// <param name="IndirizzoDefinitivo"></param>
        /// <param name="IndirizzoTicket"></param>
        public static void GetIndirizzoDefinitivo(ref Indirizzo IndirizzoDefinitivo, Indirizzo IndirizzoTicket)
        {
            // Same overlay rule as GetClienteDefinitivo, applied to addresses: strings and codes
            // copy when valued, nullable values when non-null. IndirizzoTicket and
            // IndirizzoDefinitivo must both be non-null.
            if (!string.IsNullOrEmpty(IndirizzoTicket.CAP)) IndirizzoDefinitivo.CAP = IndirizzoTicket.CAP;

            if (!string.IsNullOrEmpty(IndirizzoTicket.Citta)) IndirizzoDefinitivo.Citta = IndirizzoTicket.Citta;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.Codice)) IndirizzoDefinitivo.Codice = IndirizzoTicket.Codice;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.Zona)) IndirizzoDefinitivo.Zona = IndirizzoTicket.Zona;

            if (!string.IsNullOrEmpty(IndirizzoTicket.Comune)) IndirizzoDefinitivo.Comune = IndirizzoTicket.Comune;

            if (!string.IsNullOrEmpty(IndirizzoTicket.Descrizione)) IndirizzoDefinitivo.Descrizione = IndirizzoTicket.Descrizione;

            if (!string.IsNullOrEmpty(IndirizzoTicket.EMailAddress)) IndirizzoDefinitivo.EMailAddress = IndirizzoTicket.EMailAddress;

            if (!string.IsNullOrEmpty(IndirizzoTicket.IndirizzoEsteso)) IndirizzoDefinitivo.IndirizzoEsteso = IndirizzoTicket.IndirizzoEsteso;

            if (!string.IsNullOrEmpty(IndirizzoTicket.Nazione)) IndirizzoDefinitivo.Nazione = IndirizzoTicket.Nazione;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.NrFax)) IndirizzoDefinitivo.NrFax = IndirizzoTicket.NrFax;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.NrTelAggiuntivo)) IndirizzoDefinitivo.NrTelAggiuntivo = IndirizzoTicket.NrTelAggiuntivo;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.NrTelefono)) IndirizzoDefinitivo.NrTelefono = IndirizzoTicket.NrTelefono;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.NrTelex)) IndirizzoDefinitivo.NrTelex = IndirizzoTicket.NrTelex;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.Provincia)) IndirizzoDefinitivo.Provincia = IndirizzoTicket.Provincia;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.Regione)) IndirizzoDefinitivo.Regione = IndirizzoTicket.Regione;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.ABIBancaCliente)) IndirizzoDefinitivo.ABIBancaCliente = IndirizzoTicket.ABIBancaCliente;

            if (!string.IsNullOrEmpty(IndirizzoTicket.Alias)) IndirizzoDefinitivo.Alias = IndirizzoTicket.Alias;

            // Nullable amounts, dates and coordinates are copied whenever the ticket has a value,
            // zero included, unlike the client amounts that require a positive value.
            if (IndirizzoTicket.AmmontareFidoCliente != null) IndirizzoDefinitivo.AmmontareFidoCliente = IndirizzoTicket.AmmontareFidoCliente;

            if (IndirizzoTicket.AmmontareSogliaXPagamento != null) IndirizzoDefinitivo.AmmontareSogliaXPagamento = IndirizzoTicket.AmmontareSogliaXPagamento;

            if (IndirizzoTicket.AmmontareValoreStatistico != null) IndirizzoDefinitivo.AmmontareValoreStatistico = IndirizzoTicket.AmmontareValoreStatistico;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.BaseDiCalcolo)) IndirizzoDefinitivo.BaseDiCalcolo = IndirizzoTicket.BaseDiCalcolo;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.CABBancaCliente)) IndirizzoDefinitivo.CABBancaCliente = IndirizzoTicket.CABBancaCliente;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.CategoriaControPartitaCliente)) IndirizzoDefinitivo.CategoriaControPartitaCliente = IndirizzoTicket.CategoriaControPartitaCliente;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.CategoriaFatturato)) IndirizzoDefinitivo.CategoriaFatturato = IndirizzoTicket.CategoriaFatturato;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.CategoriaISOClienteIndirizzo)) IndirizzoDefinitivo.CategoriaISOClienteIndirizzo = IndirizzoTicket.CategoriaISOClienteIndirizzo;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.CategoriaScontoCliente)) IndirizzoDefinitivo.CategoriaScontoCliente = IndirizzoTicket.CategoriaScontoCliente;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.CausaleDocumento)) IndirizzoDefinitivo.CausaleDocumento = IndirizzoTicket.CausaleDocumento;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.CodiceBloccoPagamento)) IndirizzoDefinitivo.CodiceBloccoPagamento = IndirizzoTicket.CodiceBloccoPagamento;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.CodiceIndirizzoBancaCliente)) IndirizzoDefinitivo.CodiceIndirizzoBancaCliente = IndirizzoTicket.CodiceIndirizzoBancaCliente;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.CodiceInternoBancaCliente)) IndirizzoDefinitivo.CodiceInternoBancaCliente = IndirizzoTicket.CodiceInternoBancaCliente;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.CodiceInternoClienteXAffidamento)) IndirizzoDefinitivo.CodiceInternoClienteXAffidamento = IndirizzoTicket.CodiceInternoClienteXAffidamento;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.CodiceInternoSpedizioniere)) IndirizzoDefinitivo.CodiceInternoSpedizioniere = IndirizzoTicket.CodiceInternoSpedizioniere;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.CodiceInternoVettore)) IndirizzoDefinitivo.CodiceInternoVettore = IndirizzoTicket.CodiceInternoVettore;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.CodiceInternoVettore2)) IndirizzoDefinitivo.CodiceInternoVettore2 = IndirizzoTicket.CodiceInternoVettore2;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.CodiceIVA)) IndirizzoDefinitivo.CodiceIVA = IndirizzoTicket.CodiceIVA;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.CodiceRaggruppamentoIndirizziCliente)) IndirizzoDefinitivo.CodiceRaggruppamentoIndirizziCliente = IndirizzoTicket.CodiceRaggruppamentoIndirizziCliente;

            if (!string.IsNullOrEmpty(IndirizzoTicket.ContoControPartita)) IndirizzoDefinitivo.ContoControPartita = IndirizzoTicket.ContoControPartita;

            if (IndirizzoTicket.CoordinataX != null) IndirizzoDefinitivo.CoordinataX = IndirizzoTicket.CoordinataX;

            if (IndirizzoTicket.CoordinataY != null) IndirizzoDefinitivo.CoordinataY = IndirizzoTicket.CoordinataY;

            if (IndirizzoTicket.DataAggiornamentoFido != null) IndirizzoDefinitivo.DataAggiornamentoFido = IndirizzoTicket.DataAggiornamentoFido;

            if (IndirizzoTicket.DataAperturaFido != null) IndirizzoDefinitivo.DataAperturaFido = IndirizzoTicket.DataAperturaFido;

            if (IndirizzoTicket.DataIVA != null) IndirizzoDefinitivo.DataIVA = IndirizzoTicket.DataIVA;

            if (IndirizzoTicket.DataRevocaFido != null) IndirizzoDefinitivo.DataRevocaFido = IndirizzoTicket.DataRevocaFido;

            if (IndirizzoTicket.DataRinnovoFido != null) IndirizzoDefinitivo.DataRinnovoFido = IndirizzoTicket.DataRinnovoFido;

            if (IndirizzoTicket.DataScadenzaFidoExtra != null) IndirizzoDefinitivo.DataScadenzaFidoExtra = IndirizzoTicket.DataScadenzaFidoExtra;

            if (!string.IsNullOrEmpty(IndirizzoTicket.DescrizioneBancaCliente)) IndirizzoDefinitivo.DescrizioneBancaCliente = IndirizzoTicket.DescrizioneBancaCliente;

            if (!string.IsNullOrEmpty(IndirizzoTicket.DescrizioneSollecito)) IndirizzoDefinitivo.DescrizioneSollecito = IndirizzoTicket.DescrizioneSollecito;

            if (!string.IsNullOrEmpty(IndirizzoTicket.DescrizioneViaStradario)) IndirizzoDefinitivo.DescrizioneViaStradario = IndirizzoTicket.DescrizioneViaStradario;

            if (!string.IsNullOrEmpty(IndirizzoTicket.FlagAddebitoInteresso)) IndirizzoDefinitivo.FlagAddebitoInteresso = IndirizzoTicket.FlagAddebitoInteresso;

            if (!string.IsNullOrEmpty(IndirizzoTicket.FlagAddebitoSpeseImballo)) IndirizzoDefinitivo.FlagAddebitoSpeseImballo = IndirizzoTicket.FlagAddebitoSpeseImballo;

            if (!string.IsNullOrEmpty(IndirizzoTicket.FlagAddebitoSpeseInc)) IndirizzoDefinitivo.FlagAddebitoSpeseInc = IndirizzoTicket.FlagAddebitoSpeseInc;

            if (!string.IsNullOrEmpty(IndirizzoTicket.FlagAddebitoSpeseSpedizione)) IndirizzoDefinitivo.FlagAddebitoSpeseSpedizione = IndirizzoTicket.FlagAddebitoSpeseSpedizione;

            if (!string.IsNullOrEmpty(IndirizzoTicket.FlagBaseDiCalcolo)) IndirizzoDefinitivo.FlagBaseDiCalcolo = IndirizzoTicket.FlagBaseDiCalcolo;

            if (!string.IsNullOrEmpty(IndirizzoTicket.FlagBloccoBolle)) IndirizzoDefinitivo.FlagBloccoBolle = IndirizzoTicket.FlagBloccoBolle;

            if (!string.IsNullOrEmpty(IndirizzoTicket.FlagBloccoFidoCliente)) IndirizzoDefinitivo.FlagBloccoFidoCliente = IndirizzoTicket.FlagBloccoFidoCliente;

            if (!string.IsNullOrEmpty(IndirizzoTicket.FlagBloccoOrdini)) IndirizzoDefinitivo.FlagBloccoOrdini = IndirizzoTicket.FlagBloccoOrdini;

            if (!string.IsNullOrEmpty(IndirizzoTicket.FlagBolleInFattura)) IndirizzoDefinitivo.FlagBolleInFattura = IndirizzoTicket.FlagBolleInFattura;

            if (!string.IsNullOrEmpty(IndirizzoTicket.FlagCalcoloProvvigioni)) IndirizzoDefinitivo.FlagCalcoloProvvigioni = IndirizzoTicket.FlagCalcoloProvvigioni;

            if (!string.IsNullOrEmpty(IndirizzoTicket.FlagInvioTelematico)) IndirizzoDefinitivo.FlagInvioTelematico = IndirizzoTicket.FlagInvioTelematico;

            if (!string.IsNullOrEmpty(IndirizzoTicket.FlagPesoInBolla)) IndirizzoDefinitivo.FlagPesoInBolla = IndirizzoTicket.FlagPesoInBolla;

            if (!string.IsNullOrEmpty(IndirizzoTicket.FlagPesoInFattura)) IndirizzoDefinitivo.FlagPesoInFattura = IndirizzoTicket.FlagPesoInFattura;

            if (!string.IsNullOrEmpty(IndirizzoTicket.FlagPrezziInBolla)) IndirizzoDefinitivo.FlagPrezziInBolla = IndirizzoTicket.FlagPrezziInBolla;

            if (!string.IsNullOrEmpty(IndirizzoTicket.FlagPrezziNettiInBolla)) IndirizzoDefinitivo.FlagPrezziNettiInBolla = IndirizzoTicket.FlagPrezziNettiInBolla;

            if (!string.IsNullOrEmpty(IndirizzoTicket.FlagPrezziNettiInFattura)) IndirizzoDefinitivo.FlagPrezziNettiInFattura = IndirizzoTicket.FlagPrezziNettiInFattura;

            if (!string.IsNullOrEmpty(IndirizzoTicket.FlagPScontiInBolla)) IndirizzoDefinitivo.FlagPScontiInBolla = IndirizzoTicket.FlagPScontiInBolla;

            if (!string.IsNullOrEmpty(IndirizzoTicket.FlagRaggruppamentoOrdiniInBolla)) IndirizzoDefinitivo.FlagRaggruppamentoOrdiniInBolla = IndirizzoTicket.FlagRaggruppamentoOrdiniInBolla;

            if (!string.IsNullOrEmpty(IndirizzoTicket.FlagReferenzaBolla)) IndirizzoDefinitivo.FlagReferenzaBolla = IndirizzoTicket.FlagReferenzaBolla;

            if (!string.IsNullOrEmpty(IndirizzoTicket.FlagReferenzaFattura)) IndirizzoDefinitivo.FlagReferenzaFattura = IndirizzoTicket.FlagReferenzaFattura;

            if (!string.IsNullOrEmpty(IndirizzoTicket.FlagReferenzaOrdine)) IndirizzoDefinitivo.FlagReferenzaOrdine = IndirizzoTicket.FlagReferenzaOrdine;

            if (!string.IsNullOrEmpty(IndirizzoTicket.FlagReferenzaPackingList)) IndirizzoDefinitivo.FlagReferenzaPackingList = IndirizzoTicket.FlagReferenzaPackingList;

            if (!string.IsNullOrEmpty(IndirizzoTicket.FlagResiduoOrdineInBolla)) IndirizzoDefinitivo.FlagResiduoOrdineInBolla = IndirizzoTicket.FlagResiduoOrdineInBolla;

            if (!string.IsNullOrEmpty(IndirizzoTicket.FlagRiferimentoOrdineInBolla)) IndirizzoDefinitivo.FlagRiferimentoOrdineInBolla = IndirizzoTicket.FlagRiferimentoOrdineInBolla;

            if (!string.IsNullOrEmpty(IndirizzoTicket.CAP)) IndirizzoDefinitivo.CAP = IndirizzoTicket.CAP;

            if (!string.IsNullOrEmpty(IndirizzoTicket.FlagRiferimentoOrdineInFattura)) IndirizzoDefinitivo.FlagRiferimentoOrdineInFattura = IndirizzoTicket.FlagRiferimentoOrdineInFattura;

            if (!string.IsNullOrEmpty(IndirizzoTicket.FlagTipoPeriodo)) IndirizzoDefinitivo.FlagTipoPeriodo = IndirizzoTicket.FlagTipoPeriodo;

            if (!string.IsNullOrEmpty(IndirizzoTicket.FlagTipoPrezzatura)) IndirizzoDefinitivo.FlagTipoPrezzatura = IndirizzoTicket.FlagTipoPrezzatura;

            if (!string.IsNullOrEmpty(IndirizzoTicket.FlagTipoSaldoOrdini)) IndirizzoDefinitivo.FlagTipoSaldoOrdini = IndirizzoTicket.FlagTipoSaldoOrdini;

            // Day, month and hour fields follow the same non-null rule, so a ticket can set them
            // but cannot clear a value already on the base address.
            if (IndirizzoTicket.GiorniFOB != null) IndirizzoDefinitivo.GiorniFOB = IndirizzoTicket.GiorniFOB;

            if (IndirizzoTicket.GiornoFineFerie1 != null) IndirizzoDefinitivo.GiornoFineFerie1 = IndirizzoTicket.GiornoFineFerie1;

            if (IndirizzoTicket.GiornoFineFerie2 != null) IndirizzoDefinitivo.GiornoFineFerie2 = IndirizzoTicket.GiornoFineFerie2;

            if (IndirizzoTicket.GiornoInizioFerie1 != null) IndirizzoDefinitivo.GiornoInizioFerie1 = IndirizzoTicket.GiornoInizioFerie1;

            if (IndirizzoTicket.GiorniFOB != null) IndirizzoDefinitivo.GiorniFOB = IndirizzoTicket.GiorniFOB;

            if (IndirizzoTicket.GiornoPreferitoXScadenzaPagamenti != null) IndirizzoDefinitivo.GiornoPreferitoXScadenzaPagamenti = IndirizzoTicket.GiornoPreferitoXScadenzaPagamenti;

            if (IndirizzoTicket.GiornoSostituzioneScadenza1 != null) IndirizzoDefinitivo.GiornoSostituzioneScadenza1 = IndirizzoTicket.GiornoSostituzioneScadenza1;

            if (IndirizzoTicket.GiornoSostituzioneScadenza2 != null) IndirizzoDefinitivo.GiornoSostituzioneScadenza2 = IndirizzoTicket.GiornoSostituzioneScadenza2;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.GiroDiConsegna)) IndirizzoDefinitivo.GiroDiConsegna = IndirizzoTicket.GiroDiConsegna;

            if (!string.IsNullOrEmpty(IndirizzoTicket.Identificativo)) IndirizzoDefinitivo.Identificativo = IndirizzoTicket.Identificativo;

            if (!string.IsNullOrEmpty(IndirizzoTicket.IndirizzoEsteso)) IndirizzoDefinitivo.IndirizzoEsteso = IndirizzoTicket.IndirizzoEsteso;

            if (IndirizzoTicket.IsBloccoFido) IndirizzoDefinitivo.FlagTipoPeriodo = IndirizzoTicket.FlagTipoPeriodo;

            // Boolean flags are copied only when true, so the overlay can set a flag but never
            // clear one the base address already has.
            if (IndirizzoTicket.IsBloccoOrdini) IndirizzoDefinitivo.IsBloccoOrdini = IndirizzoTicket.IsBloccoOrdini;

            if (IndirizzoTicket.IsBloccoSpedizione) IndirizzoDefinitivo.IsBloccoSpedizione = IndirizzoTicket.IsBloccoSpedizione;

            if (IndirizzoTicket.IsConsegnabileGiorno1) IndirizzoDefinitivo.IsConsegnabileGiorno1 = IndirizzoTicket.IsConsegnabileGiorno1;

            if (IndirizzoTicket.IsConsegnabileGiorno2) IndirizzoDefinitivo.IsConsegnabileGiorno2 = IndirizzoTicket.IsConsegnabileGiorno2;

            if (IndirizzoTicket.IsConsegnabileGiorno3) IndirizzoDefinitivo.IsConsegnabileGiorno3 = IndirizzoTicket.IsConsegnabileGiorno3;

            if (IndirizzoTicket.IsConsegnabileGiorno4) IndirizzoDefinitivo.IsConsegnabileGiorno4 = IndirizzoTicket.IsConsegnabileGiorno4;

            if (IndirizzoTicket.IsConsegnabileGiorno5) IndirizzoDefinitivo.IsConsegnabileGiorno5 = IndirizzoTicket.IsConsegnabileGiorno5;

            if (IndirizzoTicket.IsConsegnabileGiorno6) IndirizzoDefinitivo.IsConsegnabileGiorno6 = IndirizzoTicket.IsConsegnabileGiorno6;

            if (IndirizzoTicket.IsConsegnabileGiorno7) IndirizzoDefinitivo.IsConsegnabileGiorno7 = IndirizzoTicket.IsConsegnabileGiorno7;

            if (IndirizzoTicket.isEmessoPackingList) IndirizzoDefinitivo.isEmessoPackingList = IndirizzoTicket.isEmessoPackingList;

            if (IndirizzoTicket.IsPrezziInBolla) IndirizzoDefinitivo.IsPrezziInBolla = IndirizzoTicket.IsPrezziInBolla;

            // A ticket marking the address as registered office sets IsSedeLegale on the base; a
            // false value leaves the base flag as it is.
            if (IndirizzoTicket.IsSedeLegale) IndirizzoDefinitivo.IsSedeLegale = IndirizzoTicket.IsSedeLegale;

            if (IndirizzoTicket.IsUsatoXDatiDiNascita) IndirizzoDefinitivo.IsUsatoXDatiDiNascita = IndirizzoTicket.IsUsatoXDatiDiNascita;

            if (IndirizzoTicket.IsUsatoXFatture) IndirizzoDefinitivo.IsUsatoXFatture = IndirizzoTicket.IsUsatoXFatture;

            if (IndirizzoTicket.IsUsatoXIngressoMerce) IndirizzoDefinitivo.IsUsatoXIngressoMerce = IndirizzoTicket.IsUsatoXIngressoMerce;

            if (IndirizzoTicket.IsUsatoXPagamenti) IndirizzoDefinitivo.IsUsatoXPagamenti = IndirizzoTicket.IsUsatoXPagamenti;

            if (IndirizzoTicket.IsUsatoXVari) IndirizzoDefinitivo.IsUsatoXVari = IndirizzoTicket.IsUsatoXVari;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.Lingua)) IndirizzoDefinitivo.Lingua = IndirizzoTicket.Lingua;

            if (IndirizzoTicket.ListinoBase != null)
            {
                // Price-list parts are copied into the base address's own price-list objects, so
                // whenever the ticket has a price list the base must have one too.
                if (Utility.IsCodiceValorizzato(IndirizzoTicket.ListinoBase.Tipo)) IndirizzoDefinitivo.ListinoBase.Tipo = IndirizzoTicket.ListinoBase.Tipo;

                if (Utility.IsCodiceValorizzato(IndirizzoTicket.ListinoBase.Codice)) IndirizzoDefinitivo.ListinoBase.Codice = IndirizzoTicket.ListinoBase.Codice;
            }

            if (IndirizzoTicket.ListinoPersonalizzato != null)
            {
                if (Utility.IsCodiceValorizzato(IndirizzoTicket.ListinoPersonalizzato.Tipo)) IndirizzoDefinitivo.ListinoPersonalizzato.Tipo = IndirizzoTicket.ListinoPersonalizzato.Tipo;

                if (Utility.IsCodiceValorizzato(IndirizzoTicket.ListinoPersonalizzato.Codice)) IndirizzoDefinitivo.ListinoPersonalizzato.Codice = IndirizzoTicket.ListinoPersonalizzato.Codice;
            }

            if (IndirizzoTicket.ListinoPromozionale != null)
            {
                if (Utility.IsCodiceValorizzato(IndirizzoTicket.ListinoPromozionale.Tipo)) IndirizzoDefinitivo.ListinoPromozionale.Tipo = IndirizzoTicket.ListinoPromozionale.Tipo;

                if (Utility.IsCodiceValorizzato(IndirizzoTicket.ListinoPromozionale.Codice)) IndirizzoDefinitivo.ListinoPromozionale.Codice = IndirizzoTicket.ListinoPromozionale.Codice;
            }
            if (IndirizzoTicket.ListinoRiferimento != null)
            {
                if (Utility.IsCodiceValorizzato(IndirizzoTicket.ListinoRiferimento.Tipo)) IndirizzoDefinitivo.ListinoRiferimento.Tipo = IndirizzoTicket.ListinoRiferimento.Tipo;

                if (Utility.IsCodiceValorizzato(IndirizzoTicket.ListinoRiferimento.Codice)) IndirizzoDefinitivo.ListinoRiferimento.Codice = IndirizzoTicket.ListinoRiferimento.Codice;
            }

            if (IndirizzoTicket.MeseEsclusioneScadenza1 != null) IndirizzoDefinitivo.MeseEsclusioneScadenza1 = IndirizzoTicket.MeseEsclusioneScadenza1;

            if (IndirizzoTicket.MeseEsclusioneScadenza2 != null) IndirizzoDefinitivo.MeseEsclusioneScadenza2 = IndirizzoTicket.MeseEsclusioneScadenza2;

            if (IndirizzoTicket.MeseFineFerie1 != null) IndirizzoDefinitivo.MeseFineFerie1 = IndirizzoTicket.MeseFineFerie1;

            if (IndirizzoTicket.MeseFineFerie2 != null) IndirizzoDefinitivo.MeseFineFerie2 = IndirizzoTicket.MeseFineFerie2;

            if (IndirizzoTicket.MeseInizioFerie1 != null) IndirizzoDefinitivo.MeseInizioFerie1 = IndirizzoTicket.MeseInizioFerie1;

            if (IndirizzoTicket.MeseInizioFerie2 != null) IndirizzoDefinitivo.MeseInizioFerie2 = IndirizzoTicket.MeseInizioFerie2;

            if (IndirizzoTicket.MeseSostituzioneScadenza1 != null) IndirizzoDefinitivo.MeseSostituzioneScadenza1 = IndirizzoTicket.MeseSostituzioneScadenza1;

            if (IndirizzoTicket.MeseSostituzioneScadenza2 != null) IndirizzoDefinitivo.MeseSostituzioneScadenza2 = IndirizzoTicket.MeseSostituzioneScadenza2;

            // Payment method codes use the code check, so an unvalued code on the ticket keeps the
            // base's payment setup.
            if (Utility.IsCodiceValorizzato(IndirizzoTicket.ModalitaDIPagamento)) IndirizzoDefinitivo.ModalitaDIPagamento = IndirizzoTicket.ModalitaDIPagamento;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.ModalitaDIPagamentoAlternativo)) IndirizzoDefinitivo.ModalitaDIPagamentoAlternativo = IndirizzoTicket.ModalitaDIPagamentoAlternativo;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.Nazione)) IndirizzoDefinitivo.Nazione = IndirizzoTicket.Nazione;

            if (!string.IsNullOrEmpty(IndirizzoTicket.NotaXVettore)) IndirizzoDefinitivo.NotaXVettore = IndirizzoTicket.NotaXVettore;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.NumeratoreControPartita)) IndirizzoDefinitivo.NumeratoreControPartita = IndirizzoTicket.NumeratoreControPartita;

            if (IndirizzoTicket.NumeroConsegnaNelGiro != null) IndirizzoDefinitivo.NumeroConsegnaNelGiro = IndirizzoTicket.NumeroConsegnaNelGiro;

            if (IndirizzoTicket.NumeroCopieFattura != null) IndirizzoDefinitivo.NumeroCopieFattura = IndirizzoTicket.NumeroCopieFattura;

            if (IndirizzoTicket.NumeroCopiePackingList != null) IndirizzoDefinitivo.NumeroCopiePackingList = IndirizzoTicket.NumeroCopiePackingList;

            if (IndirizzoTicket.NumeroGiorniDiConsegnaMassimi != null) IndirizzoDefinitivo.NumeroGiorniDiConsegnaMassimi = IndirizzoTicket.NumeroGiorniDiConsegnaMassimi;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.NumeroInternoStradario)) IndirizzoDefinitivo.NumeroInternoStradario = IndirizzoTicket.NumeroInternoStradario;

            if (IndirizzoTicket.NumeroMaxBolleInFattura != null) IndirizzoDefinitivo.NumeroMaxBolleInFattura = IndirizzoTicket.NumeroMaxBolleInFattura;

            if (IndirizzoTicket.NumeroPezziXEsposizionePrezzi != null) IndirizzoDefinitivo.NumeroPezziXEsposizionePrezzi = IndirizzoTicket.NumeroPezziXEsposizionePrezzi;

            if (IndirizzoTicket.OraAperturaMattina != null) IndirizzoDefinitivo.OraAperturaMattina = IndirizzoTicket.OraAperturaMattina;

            if (IndirizzoTicket.OraAperturaMattina1 != null) IndirizzoDefinitivo.OraAperturaMattina1 = IndirizzoTicket.OraAperturaMattina1;

            if (IndirizzoTicket.OraAperturaMattina2 != null) IndirizzoDefinitivo.OraAperturaMattina2 = IndirizzoTicket.OraAperturaMattina2;

            if (IndirizzoTicket.OraAperturaMattina3 != null) IndirizzoDefinitivo.OraAperturaMattina3 = IndirizzoTicket.OraAperturaMattina3;

            if (IndirizzoTicket.OraAperturaMattina4 != null) IndirizzoDefinitivo.OraAperturaMattina4 = IndirizzoTicket.OraAperturaMattina4;

            if (IndirizzoTicket.OraAperturaMattina5 != null) IndirizzoDefinitivo.OraAperturaMattina5 = IndirizzoTicket.OraAperturaMattina5;

            if (IndirizzoTicket.OraAperturaMattina6 != null) IndirizzoDefinitivo.OraAperturaMattina6 = IndirizzoTicket.OraAperturaMattina6;

            if (IndirizzoTicket.OraAperturaMattina7 != null) IndirizzoDefinitivo.OraAperturaMattina7 = IndirizzoTicket.OraAperturaMattina7;

            if (IndirizzoTicket.OraAperturaPomeriggio != null) IndirizzoDefinitivo.OraAperturaPomeriggio = IndirizzoTicket.OraAperturaPomeriggio;

            if (IndirizzoTicket.OraAperturaPomeriggio1 != null) IndirizzoDefinitivo.OraAperturaPomeriggio1 = IndirizzoTicket.OraAperturaPomeriggio1;

            if (IndirizzoTicket.OraAperturaPomeriggio2 != null) IndirizzoDefinitivo.OraAperturaPomeriggio2 = IndirizzoTicket.OraAperturaPomeriggio2;

            if (IndirizzoTicket.OraAperturaPomeriggio3 != null) IndirizzoDefinitivo.OraAperturaPomeriggio3 = IndirizzoTicket.OraAperturaPomeriggio3;

            if (IndirizzoTicket.OraAperturaPomeriggio4 != null) IndirizzoDefinitivo.OraAperturaPomeriggio4 = IndirizzoTicket.OraAperturaPomeriggio4;

            if (IndirizzoTicket.OraAperturaPomeriggio5 != null) IndirizzoDefinitivo.OraAperturaPomeriggio5 = IndirizzoTicket.OraAperturaPomeriggio5;

            if (IndirizzoTicket.OraAperturaPomeriggio6 != null) IndirizzoDefinitivo.OraAperturaPomeriggio6 = IndirizzoTicket.OraAperturaPomeriggio6;

            if (IndirizzoTicket.OraAperturaPomeriggio7 != null) IndirizzoDefinitivo.OraAperturaPomeriggio7 = IndirizzoTicket.OraAperturaPomeriggio7;

            if (IndirizzoTicket.OraChiusuraMattina != null) IndirizzoDefinitivo.OraChiusuraMattina = IndirizzoTicket.OraChiusuraMattina;

            if (IndirizzoTicket.OraChiusuraMattina1 != null) IndirizzoDefinitivo.OraChiusuraMattina1 = IndirizzoTicket.OraChiusuraMattina1;

            if (IndirizzoTicket.OraChiusuraMattina2 != null) IndirizzoDefinitivo.OraChiusuraMattina2 = IndirizzoTicket.OraChiusuraMattina2;

            if (IndirizzoTicket.OraChiusuraMattina3 != null) IndirizzoDefinitivo.OraChiusuraMattina3 = IndirizzoTicket.OraChiusuraMattina3;

            if (IndirizzoTicket.OraChiusuraMattina4 != null) IndirizzoDefinitivo.OraChiusuraMattina4 = IndirizzoTicket.OraChiusuraMattina4;

            if (IndirizzoTicket.OraChiusuraMattina5 != null) IndirizzoDefinitivo.OraChiusuraMattina5 = IndirizzoTicket.OraChiusuraMattina5;

            if (IndirizzoTicket.OraChiusuraMattina6 != null) IndirizzoDefinitivo.OraChiusuraMattina6 = IndirizzoTicket.OraChiusuraMattina6;

            if (IndirizzoTicket.OraChiusuraMattina7 != null) IndirizzoDefinitivo.OraChiusuraMattina7 = IndirizzoTicket.OraChiusuraMattina7;

            if (IndirizzoTicket.OraChiusuraPomeriggio != null) IndirizzoDefinitivo.OraChiusuraPomeriggio = IndirizzoTicket.OraChiusuraPomeriggio;

            if (IndirizzoTicket.OraChiusuraPomeriggio1 != null) IndirizzoDefinitivo.OraChiusuraPomeriggio1 = IndirizzoTicket.OraChiusuraPomeriggio1;

            if (IndirizzoTicket.OraChiusuraPomeriggio2 != null) IndirizzoDefinitivo.OraChiusuraPomeriggio2 = IndirizzoTicket.OraChiusuraPomeriggio2;

            if (IndirizzoTicket.OraChiusuraPomeriggio3 != null) IndirizzoDefinitivo.OraChiusuraPomeriggio3 = IndirizzoTicket.OraChiusuraPomeriggio3;

            if (IndirizzoTicket.OraChiusuraPomeriggio4 != null) IndirizzoDefinitivo.OraChiusuraPomeriggio4 = IndirizzoTicket.OraChiusuraPomeriggio4;

            if (IndirizzoTicket.OraChiusuraPomeriggio5 != null) IndirizzoDefinitivo.OraChiusuraPomeriggio5 = IndirizzoTicket.OraChiusuraPomeriggio5;

            if (IndirizzoTicket.OraChiusuraPomeriggio6 != null) IndirizzoDefinitivo.OraChiusuraPomeriggio6 = IndirizzoTicket.OraChiusuraPomeriggio6;

            if (IndirizzoTicket.OraChiusuraPomeriggio7 != null) IndirizzoDefinitivo.OraChiusuraPomeriggio7 = IndirizzoTicket.OraChiusuraPomeriggio7;

            if (IndirizzoTicket.PercentualeInMeno != null) IndirizzoDefinitivo.PercentualeInMeno = IndirizzoTicket.PercentualeInMeno;

            if (IndirizzoTicket.PercentualeInPiu != null) IndirizzoDefinitivo.PercentualeInPiu = IndirizzoTicket.PercentualeInPiu;

            if (IndirizzoTicket.PercentualeValoreStatistico != null) IndirizzoDefinitivo.PercentualeValoreStatistico = IndirizzoTicket.PercentualeValoreStatistico;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.Porto)) IndirizzoDefinitivo.Porto = IndirizzoTicket.Porto;

            if (IndirizzoTicket.PercentualeAddebitoVarie != null) IndirizzoDefinitivo.PercentualeAddebitoVarie = IndirizzoTicket.PercentualeAddebitoVarie;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.PRecodiceIBAN)) IndirizzoDefinitivo.PRecodiceIBAN = IndirizzoTicket.PRecodiceIBAN;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.PuntoVendita)) IndirizzoDefinitivo.PuntoVendita = IndirizzoTicket.PuntoVendita;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.PuntoVenditaDiGestione)) IndirizzoDefinitivo.PuntoVenditaDiGestione = IndirizzoTicket.PuntoVenditaDiGestione;

            if (IndirizzoTicket.ScontoORicarica1 != null) IndirizzoDefinitivo.ScontoORicarica1 = IndirizzoTicket.ScontoORicarica1;

            if (IndirizzoTicket.ScontoORicarica2 != null) IndirizzoDefinitivo.ScontoORicarica2 = IndirizzoTicket.ScontoORicarica2;

            if (IndirizzoTicket.ScontoORicarica3 != null) IndirizzoDefinitivo.ScontoORicarica3 = IndirizzoTicket.ScontoORicarica3;

            if (IndirizzoTicket.ScontoORicarica4 != null) IndirizzoDefinitivo.ScontoORicarica4 = IndirizzoTicket.ScontoORicarica4;

            if (IndirizzoTicket.ScontoORicarica5 != null) IndirizzoDefinitivo.ScontoORicarica5 = IndirizzoTicket.ScontoORicarica5;

            if (IndirizzoTicket.ScontoORicarica6 != null) IndirizzoDefinitivo.ScontoORicarica6 = IndirizzoTicket.ScontoORicarica6;

            if (!string.IsNullOrEmpty(IndirizzoTicket.Swift)) IndirizzoDefinitivo.Swift = IndirizzoTicket.Swift;

            if (!string.IsNullOrEmpty(IndirizzoTicket.TipoDocumento)) IndirizzoDefinitivo.TipoDocumento = IndirizzoTicket.TipoDocumento;

            if (!string.IsNullOrEmpty(IndirizzoTicket.TipoInvio)) IndirizzoDefinitivo.TipoInvio = IndirizzoTicket.TipoInvio;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.Trasporto)) IndirizzoDefinitivo.Trasporto = IndirizzoTicket.Trasporto;

            if (!string.IsNullOrEmpty(IndirizzoTicket.URLWeb)) IndirizzoDefinitivo.URLWeb = IndirizzoTicket.URLWeb;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.CodiceValuta)) IndirizzoDefinitivo.CodiceValuta = IndirizzoTicket.CodiceValuta;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.ViaStradario)) IndirizzoDefinitivo.ViaStradario = IndirizzoTicket.ViaStradario;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.Zona)) IndirizzoDefinitivo.Zona = IndirizzoTicket.Zona;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.ZonaSpedizione)) IndirizzoDefinitivo.ZonaSpedizione = IndirizzoTicket.ZonaSpedizione;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.ZonaStradario)) IndirizzoDefinitivo.ZonaStradario = IndirizzoTicket.ZonaStradario;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.CodiceContratto)) IndirizzoDefinitivo.CodiceContratto = IndirizzoTicket.CodiceContratto;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.CodiceInternoAgente)) IndirizzoDefinitivo.CodiceInternoAgente = IndirizzoTicket.CodiceInternoAgente;

            // AgenteXIndirizzo is read on both addresses without a null check, so both must carry
            // an agent object.
            if (Utility.IsCodiceValorizzato(IndirizzoTicket.AgenteXIndirizzo.CodiceInterno)) IndirizzoDefinitivo.AgenteXIndirizzo.CodiceInterno = IndirizzoTicket.AgenteXIndirizzo.CodiceInterno;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.AgenteXIndirizzo.RagioneSociale)) IndirizzoDefinitivo.AgenteXIndirizzo.RagioneSociale = IndirizzoTicket.AgenteXIndirizzo.RagioneSociale;

            if (!string.IsNullOrEmpty(IndirizzoTicket.AgenteXIndirizzo.Cognome)) IndirizzoDefinitivo.AgenteXIndirizzo.Cognome = IndirizzoTicket.AgenteXIndirizzo.Cognome;

            if (!string.IsNullOrEmpty(IndirizzoTicket.AgenteXIndirizzo.Nome)) IndirizzoDefinitivo.AgenteXIndirizzo.Nome = IndirizzoTicket.AgenteXIndirizzo.Nome;

            // As with the other booleans, the agent's person/company flag is copied only when true
            // on the ticket.
            if (IndirizzoTicket.AgenteXIndirizzo.isPersonaFisicaOGiuridica) IndirizzoDefinitivo.AgenteXIndirizzo.isPersonaFisicaOGiuridica = IndirizzoTicket.AgenteXIndirizzo.isPersonaFisicaOGiuridica;

            if (Utility.IsCodiceValorizzato(IndirizzoTicket.AgenteXIndirizzo.Codice)) IndirizzoDefinitivo.AgenteXIndirizzo.Codice = IndirizzoTicket.AgenteXIndirizzo.Codice;

            // Electronic-invoicing fields, the PEC address and the SDI id, are copied when
            // non-empty like the other strings.
            if (!string.IsNullOrEmpty(IndirizzoTicket.EmailPEC)) IndirizzoDefinitivo.EmailPEC = IndirizzoTicket.EmailPEC;
            if (!string.IsNullOrEmpty(IndirizzoTicket.IdSDI)) IndirizzoDefinitivo.IdSDI = IndirizzoTicket.IdSDI;


        }


        public static string GetIdNuovoSoggetto(IAmbiente Ambiente, string Prefisso)
        {
            // Prefix plus the next IDNUOVOSOGGETTO numerator value. Example: prefix "B2B" and
            // value 1234 give "B2B1234".
            return Prefisso + Ambiente.UtilityDAL.GetNumeratoreNextVal("IDNUOVOSOGGETTO").ToString(); ;
        }
        public static string GetIdNuovoIndirizzo(IAmbiente Ambiente, string Prefisso)
        {
            // Same scheme on the IDNUOVOINDIRIZZO numerator, used as the generated address code.
            return Prefisso + Ambiente.UtilityDAL.GetNumeratoreNextVal("IDNUOVOINDIRIZZO").ToString(); ;
        }
        #endregion

        #region gestione nuovo cliente 
        public static Cliente InsertNuovoClienteDaTicketNuovoCliente(IAmbiente Ambiente, TestataTicket tt, string Canale)
        {

            // Steps must run in this order: the client is built from the ticket, inserted to
            // obtain its generated CodiceInterno, and only then its registered office is inserted
            // under that code. The default client must exist, because CodiceInterno is read from
            // the result right after the insert.
            Cliente ClienteDefinitivo = RecuperaClienteIndirizziDaTicket(Ambiente, tt);

            InsertNuovoCliente(Ambiente, ref ClienteDefinitivo, Canale);

            // The registered office goes through the same address insertion as any new address, so
            // its code is regenerated and its mandatory flags defaulted.
            InsertNuovoIndirizzoCliente(Ambiente, ClienteDefinitivo.CodiceInterno, ClienteDefinitivo.IndirizzoSedeLegale, Canale);
            if (Ambiente.ParametriDAL.IsInoltroAutomaticoNuovoClienteB2B)
            {
                // With automatic forwarding enabled, the new client is marked with processing
                // state "N".
                Ambiente.SoggettoDAL.SetStatoElaborazioneCliente(ClienteDefinitivo.CodiceInterno, "N");
            }

            tt.CodiceInternoSoggetto = ClienteDefinitivo.CodiceInterno;
            // The ticket is linked to the new client through CodiceInternoSoggetto and then saved.
            GestioneTicket.InsertOrUpdateTicket(Ambiente, tt);

            return ClienteDefinitivo;


        }

        public static List<InfoFormSchedaCliente> GetInfoFormClienteModelloXNazioni(IAmbiente Ambiente)
        {
            string NomeFormDefault = "SchedaCliente";
            // Each record read from this Gerecord table becomes one form descriptor:
            // ElementoRecord is the nation, Alfa01 the model client, Alfa02 the address, Alfa03
            // the form name and NotaLunga the description.
            List<Gerecord> modelliXNazioni = Ambiente.UtilityDAL.GetGerecord("F.009101-CLI-MOD-XNAZI", null);
            List<InfoFormSchedaCliente> ListaRet = new List<InfoFormSchedaCliente>();

            foreach (Gerecord ger in modelliXNazioni)
            {
                InfoFormSchedaCliente ifsc = new InfoFormSchedaCliente();
                ifsc.CodiceNazione = ger.ElementoRecord;
                ifsc.CodiceCliente = ger.Alfa01;
                ifsc.CodiceIndirizzo = ger.Alfa02;
                // An empty Alfa03 falls back to the SchedaCliente form.
                if (string.IsNullOrEmpty(ger.Alfa03))
                {
                    ifsc.NomeForm = NomeFormDefault;
                }
                else
                {
                    ifsc.NomeForm = ger.Alfa03;
                }
                ifsc.Descrizione = ger.NotaLunga;
                ListaRet.Add(ifsc);
            }




            return ListaRet;
        }

        public static Indirizzo InsertNuovoIndirizzoDaTicketNuovoIndirizzo(IAmbiente Ambiente, TestataTicket tt, string CodiceInternoCliente, string Canale)
        {
            Indirizzo destinazioneTicket = RecuperaIndirizzoClienteDaTicket(Ambiente, tt, CodiceInternoCliente);
            if (destinazioneTicket != null)
            {
                // A ticket address is stored as a goods-receiving destination, never as billing
                // address or registered office.
                destinazioneTicket.IsUsatoXIngressoMerce = true;
                destinazioneTicket.IsUsatoXFatture = false;
                destinazioneTicket.IsSedeLegale = false;

                // When the address cannot be built from the ticket, nothing is inserted and null
                // is returned.
                InsertNuovoIndirizzoCliente(Ambiente, CodiceInternoCliente, destinazioneTicket, Canale);
            }
            return destinazioneTicket;
        }




        /// <summary>
        /// Inserimento cliente
        /// </summary>
        public static void InsertNuovoCliente(IAmbiente Ambiente, ref Cliente cliente, string Canale)
        {
            // A null client is ignored without logging or inserting.
            if (cliente == null)
                return;

            Ambiente.Logger.LogEvent(Entity.LevelMessage.INFO, "InsertNuovoCliente Cliente definitivo ", cliente.Codice);
            // genera il codiceInterno e lo salva individuandolo con il canale
            cliente.CodiceInterno = GetIdNuovoSoggetto(Ambiente, Canale);
            cliente.Codice = cliente.CodiceInterno;
            // Dates are the current date without time; StatoElaborazione "I" is set before either
            // insertion.
            cliente.DataInserimentoClienteInAnagrafica = DateTime.Now.Date;

            cliente.DataInserimentoSoggettoInAnagrafica = DateTime.Now.Date;

            cliente.StatoElaborazione = "I";

            // The client is inserted twice, once with each value of the data layer's flag, so both
            // targets receive the same record.
            Ambiente.SoggettoDAL.InsertCliente(cliente, false);
            Ambiente.SoggettoDAL.InsertCliente(cliente, true);

        }
        /// <summary>
        /// Inserimento indirizzo fittizio con lo stesso "codice" del codice interno cliente 
        /// </summary>
        public static void InsertClienteFittizioXNuovoIndirizzo(IAmbiente Ambiente, ref Cliente cliente)
        {
            if (cliente == null)
                return;
            // The client is stored with state "N" before any lookup.
            cliente.StatoElaborazione = "N";
            ParametroRicercaStringa par = new ParametroRicercaStringa(cliente.CodiceInterno, TipoRicercaStringa.Uguale);

            // Existing provisional clients are searched by an exact match on the same internal
            // code; only the first result is considered.
            List<Cliente> listaX = Ambiente.SoggettoDAL.GetListaClientiProvvisoriNonIndirizzoSedeLegale(par, null);
            Cliente c = null;
            if (listaX.Count() > 0)
            {
                c = listaX.First();
            }
            // cerco il cliente fittizio cliente 
            if (c != null && Utility.IsCodiceValorizzato(c.CodiceInterno))
            {
                // An existing provisional client with state "S" is deleted and replaced; with "N"
                // it is kept; any other state also leaves it in place without inserting.
                switch (c.StatoElaborazione)
                {
                    case "S":
                        Ambiente.SoggettoDAL.DeleteClienteProvvisorio(c.CodiceInterno);
                        Ambiente.SoggettoDAL.InsertCliente(cliente, true);
                        break;
                    case "N":
                        break;
                }
            }
            else
            {
                // With no existing provisional client, the client is inserted with the provisional
                // flag.
                Ambiente.SoggettoDAL.InsertCliente(cliente, true);
            }

            Ambiente.Logger.LogEvent(LevelMessage.INFO, "Ho inserito il cliente nella a_myclient", cliente.Codice);
            // The registered office is inserted only when no address with that code exists for the
            // client; IndirizzoSedeLegale must be non-null.
            Indirizzo ind = GetIndirizzoCliente(Ambiente, cliente.CodiceInterno, cliente.IndirizzoSedeLegale.Codice, true);
            if (ind == null || !Utility.IsCodiceValorizzato(ind.Codice))
            {
                Ambiente.SoggettoDAL.InsertIndirizzoCliente(cliente.CodiceInterno, cliente.IndirizzoSedeLegale, true);
            }

        }
        ///<summary>
        /// nuovo indirizzo associato a un cliente già presente in anagrafica 
        /// </summary>
        public static void InsertNuovoIndirizzoCliente(IAmbiente Ambiente, string CodiceInternoCliente, Indirizzo indirizzo, string Canale)
        {
            // A null address is ignored; nothing is inserted.
            if (indirizzo == null)
                return;
            if (Canale == "B2B")
            {
                // B2B addresses are assigned the agent code configured for new B2B clients; other
                // channels keep the agent they carry.
                indirizzo.CodiceInternoAgente = Ambiente.ParametriDAL.GetCodiceAgenteXNuovoClienteB2B;
            }
            indirizzo.DataInserimentoClienteInAnagrafica = DateTime.Now.Date;
            indirizzo.DataInserimentoSoggettoInAnagrafica = DateTime.Now.Date;

            // The address code is always regenerated, replacing any code set earlier, such as the
            // "1" given to the registered office in RecuperaClienteIndirizziDaTicket.
            indirizzo.Codice = GetIdNuovoIndirizzo(Ambiente, Canale);

            // verifica le cose che sono obbligatorie
            if (!Utility.IsCodiceValorizzato(indirizzo.TipoDocumento))
            {
                // Mandatory fields left empty get defaults: TipoDocumento and CalendarioDiFabbrica
                // become "0", every flag becomes "N"; valued fields keep their value.
                indirizzo.TipoDocumento = "0";

            }
            if (!Utility.IsCodiceValorizzato(indirizzo.FlagAddebitoSpeseInc))
            {
                indirizzo.FlagAddebitoSpeseInc = "N";
            }
            if (!Utility.IsCodiceValorizzato(indirizzo.FlagAddebitoInteresso))
            {
                indirizzo.FlagAddebitoInteresso = "N";
            }
            if (!Utility.IsCodiceValorizzato(indirizzo.FlagBolleInFattura))
            {
                indirizzo.FlagBolleInFattura = "N";
            }

            if (!Utility.IsCodiceValorizzato(indirizzo.FlagAddebitoInteresso))
            {
                indirizzo.FlagAddebitoInteresso = "N";
            }
            if (!Utility.IsCodiceValorizzato(indirizzo.FlagAddebitoSpeseImballo))
            {
                indirizzo.FlagAddebitoSpeseImballo = "N";
            }
            if (!Utility.IsCodiceValorizzato(indirizzo.FlagAddebitoSpeseInc))
            {
                indirizzo.FlagAddebitoSpeseInc = "N";
            }
            if (!Utility.IsCodiceValorizzato(indirizzo.FlagAddebitoSpeseSpedizione))
            {
                indirizzo.FlagAddebitoSpeseSpedizione = "N";
            }
            if (!Utility.IsCodiceValorizzato(indirizzo.FlagBaseDiCalcolo))
            {
                indirizzo.FlagBaseDiCalcolo = "N";
            }
            if (!Utility.IsCodiceValorizzato(indirizzo.FlagBloccoBolle))
            {
                indirizzo.FlagBloccoBolle = "N";
            }
            if (!Utility.IsCodiceValorizzato(indirizzo.FlagBloccoFidoCliente))
            {
                indirizzo.FlagBloccoFidoCliente = "N";
            }
            if (!Utility.IsCodiceValorizzato(indirizzo.FlagBloccoOrdini))
            {
                indirizzo.FlagBloccoOrdini = "N";
            }
            if (!Utility.IsCodiceValorizzato(indirizzo.FlagBolleInFattura))
            {
                indirizzo.FlagBolleInFattura = "N";
            }
            if (!Utility.IsCodiceValorizzato(indirizzo.FlagCalcoloProvvigioni))
            {
                indirizzo.FlagCalcoloProvvigioni = "N";
            }
            if (!Utility.IsCodiceValorizzato(indirizzo.FlagInvioTelematico))
            {
                indirizzo.FlagInvioTelematico = "N";
            }
            if (!Utility.IsCodiceValorizzato(indirizzo.FlagPesoInBolla))
            {
                indirizzo.FlagPesoInBolla = "N";
            }
            if (!Utility.IsCodiceValorizzato(indirizzo.FlagPesoInFattura))
            {
                indirizzo.FlagPesoInFattura = "N";
            }
            if (!Utility.IsCodiceValorizzato(indirizzo.FlagPrezziInBolla))
            {
                indirizzo.FlagPrezziInBolla = "N";
            }
            if (!Utility.IsCodiceValorizzato(indirizzo.FlagPrezziNettiInBolla))
            {
                indirizzo.FlagPrezziNettiInBolla = "N";
            }
            if (!Utility.IsCodiceValorizzato(indirizzo.FlagPrezziNettiInFattura))
            {
                indirizzo.FlagPrezziNettiInFattura = "N";
            }
            if (!Utility.IsCodiceValorizzato(indirizzo.FlagPScontiInBolla))
            {
                indirizzo.FlagPScontiInBolla = "N";
            }
            if (!Utility.IsCodiceValorizzato(indirizzo.FlagRaggruppamentoOrdiniInBolla))
            {
                indirizzo.FlagRaggruppamentoOrdiniInBolla = "N";
            }
            if (!Utility.IsCodiceValorizzato(indirizzo.FlagReferenzaBolla))
            {
                indirizzo.FlagReferenzaBolla = "N";
            }
            if (!Utility.IsCodiceValorizzato(indirizzo.FlagReferenzaFattura))
            {
                indirizzo.FlagReferenzaFattura = "N";
            }
            if (!Utility.IsCodiceValorizzato(indirizzo.FlagReferenzaOrdine))
            {
                indirizzo.FlagReferenzaOrdine = "N";
            }
            if (!Utility.IsCodiceValorizzato(indirizzo.FlagReferenzaPackingList))
            {
                indirizzo.FlagReferenzaPackingList = "N";
            }
            if (!Utility.IsCodiceValorizzato(indirizzo.FlagRiferimentoOrdineInBolla))
            {
                indirizzo.FlagRiferimentoOrdineInBolla = "N";
            }
            if (!Utility.IsCodiceValorizzato(indirizzo.FlagRiferimentoOrdineInFattura))
            {
                indirizzo.FlagRiferimentoOrdineInFattura = "N";
            }
            if (!Utility.IsCodiceValorizzato(indirizzo.FlagRiferimentoOrdineInPackingList))
            {
                indirizzo.FlagRiferimentoOrdineInPackingList = "N";
            }
            if (!Utility.IsCodiceValorizzato(indirizzo.FlagTipoPeriodo))
            {
                indirizzo.FlagTipoPeriodo = "N";
            }
            if (!Utility.IsCodiceValorizzato(indirizzo.FlagTipoPrezzatura))
            {
                indirizzo.FlagTipoPrezzatura = "N";
            }
            if (!Utility.IsCodiceValorizzato(indirizzo.FlagTipoSaldoOrdini))
            {
                indirizzo.FlagTipoSaldoOrdini = "N";
            }

            if (!Utility.IsCodiceValorizzato(indirizzo.CalendarioDiFabbrica))
            {
                indirizzo.CalendarioDiFabbrica = "0";
            }
            if (!Utility.IsCodiceValorizzato(indirizzo.FlagResoOrdineInFattura))
            {
                indirizzo.FlagResoOrdineInFattura = "N";
            }
            if (!Utility.IsCodiceValorizzato(indirizzo.FlagRiferimentoPreventivo))
            {
                indirizzo.FlagRiferimentoPreventivo = "N";
            }
            if (!Utility.IsCodiceValorizzato(indirizzo.FlagStampaTotaleInBolla))
            {
                indirizzo.FlagStampaTotaleInBolla = "N";
            }
            if (!Utility.IsCodiceValorizzato(indirizzo.FlagRaggruppaOrdiniInCollo))
            {
                indirizzo.FlagRaggruppaOrdiniInCollo = "N";
            }

            // The address is inserted under both values of the data layer's flag, in the opposite
            // order to InsertNuovoCliente.
            Ambiente.SoggettoDAL.InsertIndirizzoCliente(CodiceInternoCliente, indirizzo, true);
            Ambiente.SoggettoDAL.InsertIndirizzoCliente(CodiceInternoCliente, indirizzo, false);
        }


        public static void SetStatoInoltroNuovoCliente(IAmbiente ambiente, string CodiceInternoCliente, string CodiceInternoClienteDefinitivo, string CodiceClienteDefinitivo, int Stato, bool IsAnnullato, bool IsErrore, string MessaggioErrore, int idElaborazioneBMS, int progressivoElaborazioneBMS, string StatoElaborazione)
        {
            // Pass-through; ConfermaNuovoCliente calls it with Stato 99 both on success and on
            // error, with IsErrore telling the two apart.
            ambiente.SoggettoDAL.SetStatoInoltroCliente(CodiceInternoCliente, CodiceInternoClienteDefinitivo, CodiceClienteDefinitivo, Stato, IsAnnullato, IsErrore, MessaggioErrore, idElaborazioneBMS, progressivoElaborazioneBMS, StatoElaborazione);
        }


        public static string ConfermaNuovoCliente(IAmbiente ambiente, Cliente ClienteDefinitivo)
        {
            // Returns the temporary client's internal code; it stays empty only when the temporary
            // client is not found. Every exception ends in the outer catch, so callers never
            // receive one.
            string CodiceTemporaneo=string.Empty;
            try
            {
                // The temporary client is looked up by ClienteDefinitivo.CodiceTemporaneo with the
                // provisional flag set; not finding it throws, and the outer catch logs it.
                Cliente CliTemporaneo = GetClienteFromCodiceInterno(ambiente, ClienteDefinitivo.CodiceTemporaneo, true);
                if (CliTemporaneo == null || (!Utility.IsCodiceValorizzato(CliTemporaneo.CodiceInterno)))
                {
                    ambiente.Logger.LogEvent(LevelMessage.INFO, "ConfermaNuovoCliente", "CliTemporaneo non trovato per ClienteDefinitivo.CodiceTemporaneo: " + ClienteDefinitivo.CodiceTemporaneo);
                    throw new Exception("ConfermaNuovoCliente CliTemporaneo non trovato per ClienteDefinitivo.CodiceTemporaneo: " + ClienteDefinitivo.CodiceTemporaneo);
                }
                try
                {
                    ambiente.Logger.LogEvent(LevelMessage.INFO, "ConfermaNuovoCliente", "ClienteDefinitivo.CodiceTemporaneo: " + ClienteDefinitivo.CodiceTemporaneo + "CliTemporaneo.CodiceInterno: " + CliTemporaneo.CodiceInterno);
                    // From here on the return value is set, even if a later step fails.
                    CodiceTemporaneo = CliTemporaneo.CodiceInterno;
                    if (CliTemporaneo == null || (!Utility.IsCodiceValorizzato(CliTemporaneo.Codice)))
                    {
                        throw new Exception("Cliente Temporaneo con codice interno " + ClienteDefinitivo.CodiceTemporaneo + " non recuperato in A_MYCLIENT");
                    }



                    // inserisco nuovo indirizzo
                    List<Indirizzo> ListaRowsIndirizziTemporaneo = ambiente.SoggettoDAL.GetListaIndirizziCliente(CliTemporaneo.CodiceInterno, null, false, null, null, null, null, null, null, null, true);
                    // Every temporary address must have a counterpart in
                    // ClienteDefinitivo.ListaIndirizzi whose CodiceTemporaneo equals the temporary
                    // address code; a missing one aborts through the inner catch.
                    List<Indirizzo> ListaInd = new List<Indirizzo>();
                    ambiente.Logger.LogEvent(LevelMessage.INFO, "ConfermaNuovoCliente", "ListaIndirizziTemporaneo.Count: " + ListaRowsIndirizziTemporaneo);
                    foreach (Indirizzo IndDaTemporanea in ListaRowsIndirizziTemporaneo)
                    {

                        Indirizzo IntDefinitivo = ClienteDefinitivo.ListaIndirizzi.FirstOrDefault(x => x.CodiceTemporaneo == IndDaTemporanea.Codice);
                        if (IntDefinitivo == null)
                        {
                            throw new Exception("Per il Cliente Temporaneo con codice interno " + ClienteDefinitivo.CodiceTemporaneo + " non è stato recuperato dal server l'indirizzo creatoper l'indirizzo temporaneo " + IndDaTemporanea.Codice);
                        }
                        ambiente.Logger.LogEvent(LevelMessage.INFO, "ConfermaNuovoCliente", "Prima di SetCodiceIndirizzoDefinitivo CliTemporaneo.CodiceInterno, IndDaTemporanea.Codice, IntDefinitivo.Codice" + CliTemporaneo.CodiceInterno + "/" + IndDaTemporanea.Codice + "/" + IntDefinitivo.Codice);
                        // The temporary-to-definitive address code mapping is recorded for every
                        // address, even when the two codes are equal.
                        ambiente.SoggettoDAL.SetCodiceIndirizzoDefinitivo(CliTemporaneo.CodiceInterno, IndDaTemporanea.Codice, IntDefinitivo.Codice);
                        // Only addresses whose code actually changed are queued, stamped with
                        // today's date and carrying the old code in CodiceTemporaneo. Example: a
                        // temporary "B2B15" mapped to "7" is queued; an address already coded "7"
                        // is not.
                        if (IntDefinitivo.Codice != IndDaTemporanea.Codice)
                        {
                            IntDefinitivo.DataInserimentoClienteInAnagrafica = DateTime.Now.Date;
                            IntDefinitivo.DataInserimentoSoggettoInAnagrafica = DateTime.Now.Date;
                            IntDefinitivo.CodiceTemporaneo = IndDaTemporanea.Codice;
                            ListaInd.Add(IntDefinitivo);
                        }

                    }
                    // definitivo cliente 
                    if (CliTemporaneo.CodiceInterno != ClienteDefinitivo.CodiceInterno)
                    {
                        // A definitive client record is inserted only when the internal code
                        // changed; with equal codes the existing record stays.
                        ClienteDefinitivo.DataInserimentoClienteInAnagrafica = DateTime.Now.Date;
                        ClienteDefinitivo.DataInserimentoSoggettoInAnagrafica = DateTime.Now.Date;
                        ambiente.Logger.LogEvent(LevelMessage.INFO, "ConfermaNuovoCliente", "Prima di InsertCliente ClienteDefinitivo.CodiceInterno ClienteDefinitivo.CodiceInterno" + ClienteDefinitivo.CodiceInterno + "/" + ClienteDefinitivo.Codice);
                        ambiente.SoggettoDAL.InsertCliente(ClienteDefinitivo, false);
                    }

                    foreach (Indirizzo ind in ListaInd)
                    {
                        ambiente.Logger.LogEvent(LevelMessage.INFO, "ConfermaNuovoCliente", "Prima di InsertIndirizzoCliente ClienteDefinitivo.CodiceInterno ind.Codice" + ClienteDefinitivo.CodiceInterno + "/" + ind.Codice);
                        // Changed addresses are inserted under the definitive client code.
                        ambiente.SoggettoDAL.InsertIndirizzoCliente(ClienteDefinitivo.CodiceInterno, ind, false);
                    }
                    InfoInoltroRecord ifc = new InfoInoltroRecord();
                    ifc.Fine = DateTime.Now;
                    ifc.IsErrore = false;
                    ifc.Stato = 99;

                    // The success InfoInoltro is used only when the client has none; an existing
                    // InfoInoltro keeps its processing ids, which are passed on with state 99 and
                    // no error.
                    if (ClienteDefinitivo.InfoInoltro == null)
                    {
                        ClienteDefinitivo.InfoInoltro = ifc;
                    }

                    SetStatoInoltroNuovoCliente(ambiente, CliTemporaneo.CodiceInterno, ClienteDefinitivo.CodiceInterno, string.Empty, 99, false, false, string.Empty, ClienteDefinitivo.InfoInoltro.IdElaborazioneBMS, ClienteDefinitivo.InfoInoltro.ProgressivoElaborazioneBMS, string.Empty);

                    if (ListaInd.Count > 0)
                    {
                        // Provisional orders of the temporary client are fetched once, before any
                        // deletion, so they can still be found by the temporary code.
                        List<TestataOrdine> testateOrdiniCliente = ambiente.DocumentoDAL.GetListaTestateOrdini(false, Entity.TipoDocumento.NonDefinito, null, null, null, 0, 0, 0, CliTemporaneo.CodiceInterno, null, null, null, null, false, null, null, null, null, true, null, null, null, null, null, null, null, null, null, null, null, null, null, false, false, null);
                        foreach (Indirizzo ind in ListaInd)
                        {
                            // Every order whose document address code is an old temporary code is
                            // repointed to the definitive client and the new address code.
                            foreach (TestataOrdine to in testateOrdiniCliente.Where(x => x.IndirizzoDoc.Codice == ind.CodiceTemporaneo).ToList())
                            {
                                ambiente.Logger.LogEvent(LevelMessage.INFO, "ConfermaNuovoCliente", string.Format("Prima di UpdateClienteEIndirizzoInOrdineProvvisorio to.IDElaborazione {0};", to.IDElaborazione) + string.Format("to.ProgressivoElaborazione: {0};", to.ProgressivoElaborazione) + "ClienteDefinitivo.CodiceInterno: " + ClienteDefinitivo.CodiceInterno + ";ind.Codice: " + ind.Codice);
                                ambiente.DocumentoDAL.UpdateClienteEIndirizzoInOrdineProvvisorio(to.IDElaborazione, to.ProgressivoElaborazione, ClienteDefinitivo.CodiceInterno, ind.Codice);
                                ambiente.Logger.LogEvent(LevelMessage.INFO, "ConfermaNuovoCliente", "Dopo di UpdateClienteEIndirizzoInOrdineProvvisorio");
                            }
                        }

                        if (CliTemporaneo.CodiceInterno != ClienteDefinitivo.CodiceInterno)
                        {

                            ambiente.Logger.LogEvent(LevelMessage.INFO, "ConfermaNuovoCliente", "Prima di Eliminare CliTemporaneo.CodiceInterno dalla Tabella Definitiva" + CliTemporaneo.CodiceInterno);
                            // The temporary client row is removed from the definitive table only
                            // after its orders were moved, and only when the code changed.
                            ambiente.SoggettoDAL.DeleteCliente(CliTemporaneo.CodiceInterno, false);
                            ambiente.Logger.LogEvent(LevelMessage.INFO, "ConfermaNuovoCliente", "Dopo aver eliminato CliTemporaneo.CodiceInterno dalla Tabella Definitiva" + CliTemporaneo.CodiceInterno);
                        }


                        foreach (Indirizzo IndDaTemporanea in ListaInd)
                        {

                            // ListaInd holds the same objects as ClienteDefinitivo.ListaIndirizzi,
                            // so this lookup finds the queued address itself; its CodiceTemporaneo
                            // is the old code whose row is deleted.
                            Indirizzo IntDefinitivo = ClienteDefinitivo.ListaIndirizzi.FirstOrDefault(x => x.CodiceTemporaneo == IndDaTemporanea.CodiceTemporaneo);
                            if (IntDefinitivo == null)
                            {
                                throw new Exception("Per il Cliente Temporaneo con codice interno " + CliTemporaneo.CodiceTemporaneo + " non è stato recuperato dal server l'indirizzo creatoper l'indirizzo temporaneo " + IndDaTemporanea.CodiceTemporaneo);
                            }
                            ambiente.Logger.LogEvent(LevelMessage.INFO, "ConfermaNuovoCliente", "Prima di Eliminare un indirizzo CliTemporaneo.CodiceInterno, IndDaTemporanea.Codice dalla Tabella Definitiva " + CliTemporaneo.CodiceInterno + " " + IndDaTemporanea.CodiceTemporaneo);
                            ambiente.SoggettoDAL.DeleteIndirizzoCliente(CliTemporaneo.CodiceInterno, IndDaTemporanea.CodiceTemporaneo, false);
                            ambiente.Logger.LogEvent(LevelMessage.INFO, "ConfermaNuovoCliente", "Dopo Eliminazione di un indirizzo CliTemporaneo.CodiceInterno, IndDaTemporanea.Codice dalla Tabella Definitiva " + CliTemporaneo.CodiceInterno + " " + IndDaTemporanea.CodiceTemporaneo);

                        }
                    }

                    try
                    {
                        ambiente.Logger.LogEvent(LevelMessage.INFO, "UpdateClienteB2B", ambiente.DataBaseType.ToString());

                        // Only on DB2400 is the B2B client reference also moved from the temporary
                        // to the definitive code; a failure here is logged at INFO and leaves the
                        // steps above in place.
                        if (ambiente.DataBaseType == Entity.DBType.DB2400)
                        {
                            bool IsUpdatato=ambiente.SoggettoDAL.UpdateClienteB2B(CliTemporaneo.CodiceInterno, ClienteDefinitivo.CodiceInterno);
                            ambiente.Logger.LogEvent(LevelMessage.INFO, "Lanciato UpdateClienteB2B", "IsUpdatato: " + IsUpdatato.ToString());

                        }
                    }
                    catch (Exception ex)
                    {
                        ambiente.Logger.LogEvent(LevelMessage.INFO, "UpdateClienteB2B", ex);
                    }


                }
                catch (Exception ex)
                {
                    ambiente.Logger.LogEvent(LevelMessage.INFO, "ConfermaNuovoCliente 2010", ex);
                    string Messaggio = ex.Message + "/" + ex.StackTrace;
                    // The error text is the message plus the stack trace, cut to its first 4000
                    // characters.
                    if (Messaggio.Length > 4000)
                    {
                        Messaggio = Messaggio.Substring(0, 4000);
                    }
                    if (ClienteDefinitivo.InfoInoltro == null)
                    {
                       
                        // Without InfoInoltro, the error status uses processing id 0 and
                        // progressive 1.
                        ClienteDefinitivo.InfoInoltro = new InfoInoltroRecord();
                        ClienteDefinitivo.InfoInoltro.IdElaborazioneBMS = 0;
                        ClienteDefinitivo.InfoInoltro.ProgressivoElaborazioneBMS = 1;
                    }
                    // The error is recorded with state 99 and IsErrore true before the exception
                    // leaves the inner block.
                    SetStatoInoltroNuovoCliente(ambiente, CliTemporaneo.CodiceInterno, ClienteDefinitivo.CodiceInterno, string.Empty, 99, false, true, Messaggio, ClienteDefinitivo.InfoInoltro.IdElaborazioneBMS, ClienteDefinitivo.InfoInoltro.ProgressivoElaborazioneBMS, string.Empty);

                    throw ex;
                }


            }
            catch (Exception er)
            {
                // Every failure, including the not-found case and errors passed up by the inner
                // catch, ends here as an ERROR log entry; nothing is rethrown.
                ambiente.Logger.LogEvent(LevelMessage.ERROR, "ConfermaNuovoCliente", er);
            }
            return CodiceTemporaneo;
        }


        /// <summary>
        /// recupera il cliente a partire dal codice indirizzo passato nella stringa che rappresenta il 
        /// codice dell'indirizzo da esterno.
        /// il codice deve essere unico anche per tipo cliente e quindi questo metodo scova quel codice su 
        /// a_myindan e in caso lo ritorna 
        /// </summary>
        /// <param name="ambiente"></param>
        /// <param name="CodiceIndirizzoClienteEsterno"></param>
        /// <returns></returns>
        public static Cliente GetClienteFromCodiceIndirizzoClienteEsterno(IAmbiente ambiente, string CodiceIndirizzoClienteEsterno)
        {
            Cliente cliente = null;

            // The external address code is resolved to an internal client code first; a null or
            // empty result gives a null client.
            string CodiceInternoCliente = ambiente.SoggettoDAL.GetCodiceInternoClienteFromCodiceIndirizzoClienteEsterno(CodiceIndirizzoClienteEsterno);

            if (!string.IsNullOrEmpty(CodiceInternoCliente))
            {
                // The client is then loaded with its e-invoicing data through
                // GetClienteFromCodiceInterno, using the default flag.
                cliente = GetClienteFromCodiceInterno(ambiente, CodiceInternoCliente);
            }

            return cliente;
        }

        public static Cliente GetClienteFromCodiceClienteEsterno(IAmbiente ambiente, string CodiceClienteEsterno)
        {
            Cliente cliente = null;

            // Same two-step lookup, starting from the external client code.
            string CodiceInternoCliente = ambiente.SoggettoDAL.GetCodiceInternoClienteFromCodiceClienteEsterno(CodiceClienteEsterno);

            if (!string.IsNullOrEmpty(CodiceInternoCliente))
            {
                cliente = GetClienteFromCodiceInterno(ambiente, CodiceInternoCliente);
            }

            return cliente;
        }

        public static Indirizzo GetIndirizzoClienteFromCodiceIndirizzoClienteEsterno(IAmbiente ambiente, string CodiceInternoCliente, string CodiceIndirizzoClienteEsterno)
        {
            Indirizzo indirizzo = null;

            // Resolves the external address code to an address code of the given client, then
            // loads that address with its e-invoicing data; an empty result gives null.
            string CodiceIndirizzoAgente = ambiente.SoggettoDAL.GetCodiceIndirizzoClienteFromCodiceIndirizzoClienteEsterno(CodiceInternoCliente, CodiceIndirizzoClienteEsterno);

            if (!string.IsNullOrEmpty(CodiceIndirizzoAgente))
            {
                indirizzo = GetIndirizzoCliente(ambiente, CodiceInternoCliente, CodiceIndirizzoAgente);
            }

            return indirizzo;
        }

        public static void InizializzaClientePerOrdine(Cliente cliente, string codiceIndirizzo)
        {

            // Uses the static current environment; the address must exist, because its agent code
            // is read right away.
            Indirizzo DestinazioneSelezionata = GestioneSoggetto.GetIndirizzoCliente(Ambiente.ambienteCorrente, cliente.CodiceInterno, codiceIndirizzo);
            Agente AgenteSelezionato = Ambiente.ambienteCorrente.SoggettoDAL.GetAgenteFromCodiceInterno(DestinazioneSelezionata.CodiceInternoAgente);
            // The agent found for the address's agent code is attached to the address, which then
            // becomes the client's IndirizzoSelezionato.
            DestinazioneSelezionata.AgenteXIndirizzo = AgenteSelezionato;
            cliente.IndirizzoSelezionato = DestinazioneSelezionata;
        }

        public static BloccoIndirizzoCliente ControllaBlocchoIndirizzo(Cliente cliente)
        {

            // Requires IndirizzoSelezionato, for example as set by InizializzaClientePerOrdine.
            if (cliente.IndirizzoSelezionato.IsBloccoOrdini)
            {
                // A blocked address gives UsaOrdiniABozza when the block parameter is not binding
                // and UsaOrdiniBLOCCATI when it is; an unblocked address gives Normale.
                if (!Ambiente.ambienteCorrente.ParametriDAL.IsBloccoIndirizzoClienteBloccante)
                {
                    return BloccoIndirizzoCliente.UsaOrdiniABozza;
                }
                else
                {

                    return BloccoIndirizzoCliente.UsaOrdiniBLOCCATI;
                }
            }
            else
            {
                return BloccoIndirizzoCliente.Normale;
            }
        }

        #endregion
        #region gestione delle funzioni voce sul database relativo agli anagrafici 

        /// <summary>
        /// recupera il cliente con codice interno, se viene passato l'utente allora fai la ricerca filtrando
        /// in base ai permessi dell'utente 
        /// </summary>
        /// <param name="codice"></param>
        /// <param name="utente"></param>
        /// <returns></returns>
        public static Cliente GetClienteFromCodiceInterno(IAmbiente ambiente, string codiceInternoCliente, bool IsProvvisorioODefinitivo = false)
        {
            // The client is loaded first, then its SDI id and PEC address come from a separate
            // call.
            Cliente ClienteB2B = ambiente.SoggettoDAL.GetClienteFromCodiceInterno(codiceInternoCliente, IsProvvisorioODefinitivo);

            if(ClienteB2B!=null)
            {
                try
                {
                    string SDI,PEC;
                    // If the e-invoicing call throws, the exception is swallowed and the client is
                    // returned without those two values.
                    ambiente.SoggettoDAL.GetDatiFatturazioneElettronica(codiceInternoCliente, null, out SDI, out PEC);
                    ClienteB2B.IdSDI = SDI;
                    ClienteB2B.EmailPEC = PEC;
                }
                catch(Exception ex)
                {

                }
            }

            return ClienteB2B;
        }

        /// <summary>
        /// recupera il cliente con codice , se viene passato l'utente allora fai la ricerca filtrando
        /// in base ai permessi dell'utente 
        /// generalmente chiamato in accesso dall'adsm o comunque da qualsiasi altro punto di accesso ai dati B2B quindi 
        /// giusto per precisare lo facciamo tramite le stored e le chiavi univoche dei campi perche non ci sia ambiguita'.
        /// </summary>
        /// <param name="codice"></param>
        /// <param name="utente"></param>
        /// <returns></returns>
        public static Cliente GetClienteFromCodice(IAmbiente ambiente, string codice, bool? IsClienteModello, bool IsProvvisorioODefinitivo = false)
        {
            // Same enrichment as GetClienteFromCodiceInterno, but the lookup is by Codice and the
            // same codice is passed to GetDatiFatturazioneElettronica.
            Cliente ClienteB2B = ambiente.SoggettoDAL.GetClienteFromCodice(codice, IsClienteModello, IsProvvisorioODefinitivo);

            if(ClienteB2B!=null)
            {
                try
                {
                    string SDI, PEC;
                    ambiente.SoggettoDAL.GetDatiFatturazioneElettronica(codice, null, out SDI, out PEC);
                    ClienteB2B.IdSDI = SDI;
                    ClienteB2B.EmailPEC = PEC;
                }
                catch (Exception ex)
                {

                }
            }
            return ClienteB2B;
        }

        /// <summary>
        /// Recupera un indirizzo dal codice internoi di un indirizzo 
        /// </summary>
        /// <param name="ambiente"></param>
        /// <param name="codiceInternoCliente"></param>
        /// <param name="codiceIndirizzoCliente"></param>
        /// <returns></returns>
        public static Indirizzo GetIndirizzoCliente(IAmbiente ambiente, string codiceInternoCliente, string codiceIndirizzoCliente, bool IsProvvisorioODefinitivo = false)
        {
            // Address-level e-invoicing data is requested with both client and address codes;
            // errors there leave IdSDI and EmailPEC as loaded.
            Indirizzo Indirizzo = ambiente.SoggettoDAL.GetIndirizzoCliente(codiceInternoCliente, codiceIndirizzoCliente, IsProvvisorioODefinitivo);

            if(Indirizzo!=null)
            {
                try
                {

                    string SDI, PEC;
                    ambiente.SoggettoDAL.GetDatiFatturazioneElettronica(codiceInternoCliente, codiceIndirizzoCliente, out SDI, out PEC);
                    Indirizzo.IdSDI = SDI;
                    Indirizzo.EmailPEC = PEC;
                }
                catch(Exception ex)
                {

                }
            }
            return Indirizzo;

        }
        #endregion


        #region Inserimento Cliente da CLientiB2B



        public static List<CoppiaValori> GetListaCategorieAttivita(IAmbiente ambiente, string codiceCategoriaStatistica, string codiceCategoriaAttivita = null)
        {
            // The data layer filters by activity category when one is given.
            List<CoppiaValori> listaRet = ambiente.SoggettoDAL.GetListaCategorieAttivita(codiceCategoriaAttivita);
            if (!string.IsNullOrEmpty(codiceCategoriaStatistica) && listaRet != null)
            {
                // A non-empty statistical category further keeps only entries whose
                // CodiceDiRiferimento equals it; a null list is returned as null.
                listaRet = listaRet.Where(i => i.CodiceDiRiferimento == codiceCategoriaStatistica).ToList();
            }


            return listaRet;
        }





        public static List<ClienteRidotto> GetAnagraficaClientiRidottiRaggruppati(IAmbiente ambiente, ParametroRicercaStringa codiceInterno, ParametroRicercaStringa codice,
            ParametroRicercaStringa ragioneSociale,ParametroRicercaStringa nome, ParametroRicercaStringa cognome, ParametroRicercaStringa codiceEsterno, 
            ParametroRicercaStringa codiceFiscale, ParametroRicercaStringa partitaIva, ParametroRicercaStringa partitaIvaCee,
            ParametroRicercaStringa citta, ParametroRicercaStringa indirizzo, List<Agente> agentiCoinvolti, ParametroRicercaStringa CodicePuntoVendita, bool? IsClienteModello, ParametroRicercaStringa codiceNazione, 
            ParametroRicercaStringa codiceRegione, ParametroRicercaStringa codiceProvincia, ParametroRicercaStringa codiceZona, ParametroRicercaStringa codiceCategoriaStatistica, ParametroRicercaStringa codiceCategoriaAttivita, ParametroRicercaStringa CAP)
        {
            // All filters of the data-layer call that this method does not expose are passed as
            // null.
            List<ClienteRidotto> listaClienti = ambiente.SoggettoDAL.GetAnagraficaClientiRidotti(codiceInterno, codice, ragioneSociale, nome, cognome, codiceEsterno, codiceFiscale, partitaIva, partitaIvaCee,
                citta, indirizzo, null, null, null, null, null, null, null, null, null, null, null, agentiCoinvolti, CodicePuntoVendita, IsClienteModello, codiceNazione, codiceRegione, codiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita, CAP, null);

            // When any address-level filter is set, the data layer can return one row per matching
            // address for the same client, so rows are grouped by CodiceInterno; otherwise the
            // list is returned as is.
            if (ParametroRicercaStringa.IsValorizzato(citta) ||
                ParametroRicercaStringa.IsValorizzato(indirizzo) ||
                ParametroRicercaStringa.IsValorizzato(CodicePuntoVendita) ||
                ParametroRicercaStringa.IsValorizzato(codiceNazione) ||
                ParametroRicercaStringa.IsValorizzato(codiceRegione) ||
                ParametroRicercaStringa.IsValorizzato(codiceProvincia) ||
                ParametroRicercaStringa.IsValorizzato(codiceZona) ||
                ParametroRicercaStringa.IsValorizzato(codiceCategoriaStatistica) ||
                ParametroRicercaStringa.IsValorizzato(codiceCategoriaAttivita) ||
                ParametroRicercaStringa.IsValorizzato(CAP))
            {
                List<ClienteRidotto> lista = new List<ClienteRidotto>();

                // Each row maps to a tuple of its client code and its row count; Tuple compares by
                // value, so Distinct leaves one tuple per client.
                foreach (Tuple<string, int> riferimento in listaClienti.Select(i => new Tuple<string, int>(i.CodiceInterno, listaClienti.Where(y => y.CodiceInterno == i.CodiceInterno).Count())).Distinct())
                {
                    // verifico che c'è più di un elemento, altrimenti prendere il suo indirizzoSelezionato è sbagliato 
                    if (riferimento.Item2 > 1)
                    {
                        // For a client with several rows, the first row becomes the result and
                        // gets every row's IndirizzoSelezionato as ListaIndirizzi. Example: client
                        // 7 returned for addresses X and Y gives one entry with two addresses and
                        // NrIndirizzi 2.
                        ClienteRidotto cliret = listaClienti.FirstOrDefault(i => i.CodiceInterno == riferimento.Item1);
                        cliret.ListaIndirizzi = listaClienti.Where(i => i.CodiceInterno == riferimento.Item1).Select(i => IndirizzoRidotto.GetIndirizzoRidottoFromIndirizzo(i.IndirizzoSelezionato)).ToList<IndirizzoRidotto>();
                        cliret.NrIndirizzi = cliret.ListaIndirizzi.Count;
                        lista.Add(cliret);
                    }
                    else
                    {
                        // A client with a single row is kept as returned, without ListaIndirizzi
                        // being built.
                        lista.Add(listaClienti.FirstOrDefault(i => i.CodiceInterno == riferimento.Item1));
                    }
                }



                return lista;
            }
            else
            {
                return listaClienti;
            }

        }


        #endregion

    }
}
