/*
 * Turns the rows of already-executed DbDataReader queries into entity lists: clients with one
 * address each and a document count, DDT headers per client address, invoice headers, last-ordered
 * order rows, and bare document keys. Each method resolves column ordinals once, loops over Read()
 * building one object per row through SQLUtility converters, and returns the list. The readers are
 * forward-only, so each must arrive positioned before its first row. No state is shared between
 * methods. In the invoice reader, two flags choose which column groups the query must supply.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Login.BraneLio.Entity;
using Login.SQL.Utility;

namespace Login.BraneLio.DAL.Common
{
	public static partial class Documento
	{
		#region Documenti in generale
		/// <summary>
		/// Builds one ClienteRidotto per row, each holding only that row's address in
		/// IndirizzoSelezionato. Nothing is merged, so a client on three address rows comes back as
		/// three entries with the same CodiceInterno. Every listed column must exist, or GetOrdinal
		/// throws before any row is read.
		/// </summary>
		public static List<ClienteRidotto> GetListaClientiIndirizziConDDTFromReader(DbDataReader dr)
		{
			List<ClienteRidotto> lstClienti = new List<ClienteRidotto>();

			// Ordinals are looked up once here so that each row is read by index rather than by a
			// name lookup per field.
			int o_CANAG_SCLIE = dr.GetOrdinal("CANAG_SCLIE");
			int o_BPEFI_OPEGI = dr.GetOrdinal("BPEFI_OPEGI");
			int o_NCOCG = dr.GetOrdinal("NCOCG");
			int o_TRASO = dr.GetOrdinal("TRASO");
			int o_RNOME = dr.GetOrdinal("RNOME");
			int o_RCOGN = dr.GetOrdinal("RCOGN");
			int o_CFISC = dr.GetOrdinal("CFISC");
			int o_CPIVA = dr.GetOrdinal("CPIVA");
			int o_NCOCG_XMIGR = dr.GetOrdinal("NCOCG_XMIGR");

			int o_CINDI_DCLIE = dr.GetOrdinal("CINDI_DCLIE");
			int o_BUSAT_XSDLG = dr.GetOrdinal("BUSAT_XSDLG");
			int o_RINDI = dr.GetOrdinal("RINDI");
			int o_CCAPP = dr.GetOrdinal("CCAPP");
			int o_RCOMU = dr.GetOrdinal("RCOMU");
			int o_CPROV = dr.GetOrdinal("CPROV");
			int o_CNAZI = dr.GetOrdinal("CNAZI");
			int o_CREGI = dr.GetOrdinal("CREGI");
			int o_NRDOC = dr.GetOrdinal("NRDOC");

			// An empty result set skips the loop and returns an empty list; the reader is still
			// disposed below, so the caller must not use it after this call.
			while (dr.Read())
			{
				ClienteRidotto cr = new ClienteRidotto();
				
				cr.CodiceInterno = SQLUtility.GetString(dr[o_CANAG_SCLIE]);
				cr.isPersonaFisicaOGiuridica = SQLUtility.GetBoolean(dr[o_BPEFI_OPEGI], false);
				cr.Codice = SQLUtility.GetString(dr[o_NCOCG]);
				cr.RagioneSociale = SQLUtility.GetString(dr[o_TRASO]);
				cr.Nome = SQLUtility.GetString(dr[o_RNOME]);
				cr.Cognome = SQLUtility.GetString(dr[o_RCOGN]);
				cr.CodiceFiscale = SQLUtility.GetString(dr[o_CFISC]);
				cr.PartitaIVA = SQLUtility.GetString(dr[o_CPIVA]);
				cr.CodiceEsterno = SQLUtility.GetString(dr[o_NCOCG_XMIGR]);

				Indirizzo ind = new Indirizzo();
				ind.Codice = SQLUtility.GetString(dr[o_CINDI_DCLIE]);
				ind.IndirizzoEsteso = SQLUtility.GetString(dr[o_RINDI]);
				ind.CAP = SQLUtility.GetString(dr[o_CCAPP]);
				ind.Comune = SQLUtility.GetString(dr[o_RCOMU]);
				ind.Provincia = SQLUtility.GetString(dr[o_CPROV]);
				ind.Regione = SQLUtility.GetString(dr[o_CREGI]);
				ind.Nazione = SQLUtility.GetString(dr[o_CNAZI]);

				// NRDOC is a count that the query supplies per row; it is stored on the address,
				// not on the client.
				ind.NumeroDocumenti = SQLUtility.GetIntWithNulleq0(dr[o_NRDOC]);
				
				cr.IndirizzoSelezionato = ind;
				lstClienti.Add(cr);
			}
			dr.Dispose();
			return lstClienti;
		}
		/// <summary>
		/// Maps each row to a TestataDocumento with its key, registration date, six header discount
		/// steps, currency and the address from the same row. The currency decimals cross over:
		/// NDECI_XCOST feeds NumeroDecimaliXPrezzo while NDECI feeds NumeroDecimaliXValore, so
		/// swapping those two columns in the query would swap price and value precision.
		/// </summary>
		public static List<TestataDocumento> GetListaDDTXClienteIndirizzo(DbDataReader dr)
		{
			List<TestataDocumento> lst = new List<TestataDocumento>();

			dr.GetOrdinal("CTIPO_DDOCU");
			int o_CCAUS_SDOCU = dr.GetOrdinal("CCAUS_SDOCU");
			int o_YCALE = dr.GetOrdinal("YCALE");
			int o_NPROT_DDOCU = dr.GetOrdinal("NPROT_DDOCU");
			int o_DREGI_DDOCU = dr.GetOrdinal("DREGI_DDOCU");
			int o_PSCON_ORICA_1 = dr.GetOrdinal("PSCON_ORICA_1");
			int o_PSCON_ORICA_2 = dr.GetOrdinal("PSCON_ORICA_2");
			int o_PSCON_ORICA_3 = dr.GetOrdinal("PSCON_ORICA_3");
			int o_PSCON_ORICA_4 = dr.GetOrdinal("PSCON_ORICA_4");
			int o_PSCON_ORICA_5 = dr.GetOrdinal("PSCON_ORICA_5");
			int o_PSCON_ORICA_6 = dr.GetOrdinal("PSCON_ORICA_6");
			int o_CVALU = dr.GetOrdinal("CVALU");
			int o_NDECI = dr.GetOrdinal("NDECI");
			int o_NDECI_XCOST = dr.GetOrdinal("NDECI_XCOST");
			int o_CINDI_DCLIE = dr.GetOrdinal("CINDI_DCLIE");
			int o_BUSAT_XSDLG = dr.GetOrdinal("BUSAT_XSDLG");
			int o_RINDI = dr.GetOrdinal("RINDI");
			int o_CCAPP = dr.GetOrdinal("CCAPP");
			int o_RCOMU = dr.GetOrdinal("RCOMU");
			int o_CPROV = dr.GetOrdinal("CPROV");
			int o_CNAZI = dr.GetOrdinal("CNAZI");
			int o_CREGI = dr.GetOrdinal("CREGI");
			int o_NRRIG = dr.GetOrdinal("NRRIG");

			while (dr.Read())
			{
				// PkDocDefinitivo, GrigliaScontiTestata and PagamentoDoc with its
				// ValutaModalitaDiPagamento are written to without being created here, so a new
				// TestataDocumento must already hold them.
				TestataDocumento tDoc = new TestataDocumento();

				// 05/02/18 := il tipo documento DEVE essere definitivo per evitare qualsiasi problema di sovrascrizioni ecc.
				tDoc.PkDocDefinitivo.CausaleDocumento = SQLUtility.GetString(dr[o_CCAUS_SDOCU]);
				tDoc.PkDocDefinitivo.AnnoDocumento = SQLUtility.GetInt(dr[o_YCALE]);
				tDoc.PkDocDefinitivo.NumeroDocumento = SQLUtility.GetInt(dr[o_NPROT_DDOCU]);

				tDoc.DataRegistrazione = SQLUtility.GetDateTime(dr[o_DREGI_DDOCU]);
				tDoc.GrigliaScontiTestata.ScontoORicarica1 = SQLUtility.GetDecimalWithNulleq0(dr[o_PSCON_ORICA_1]);
				tDoc.GrigliaScontiTestata.ScontoORicarica2 = SQLUtility.GetDecimalWithNulleq0(dr[o_PSCON_ORICA_2]);
				tDoc.GrigliaScontiTestata.ScontoORicarica3 = SQLUtility.GetDecimalWithNulleq0(dr[o_PSCON_ORICA_3]);
				tDoc.GrigliaScontiTestata.ScontoORicarica4 = SQLUtility.GetDecimalWithNulleq0(dr[o_PSCON_ORICA_4]);
				tDoc.GrigliaScontiTestata.ScontoORicarica5 = SQLUtility.GetDecimalWithNulleq0(dr[o_PSCON_ORICA_5]);
				tDoc.GrigliaScontiTestata.ScontoORicarica6 = SQLUtility.GetDecimalWithNulleq0(dr[o_PSCON_ORICA_6]);
				tDoc.PagamentoDoc.ValutaModalitaDiPagamento.Codice = SQLUtility.GetString(dr[o_CVALU]);
				tDoc.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXPrezzo = SQLUtility.GetIntWithNulleq0(dr[o_NDECI_XCOST]);
				tDoc.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore = SQLUtility.GetIntWithNulleq0(dr[o_NDECI]);

				// NrRighe is the count delivered by the query; it is not computed from any loaded
				// rows.
				tDoc.NrRighe = SQLUtility.GetIntWithNulleq0(dr[o_NRRIG]);

				Indirizzo ind = new Indirizzo();
				ind.Codice = SQLUtility.GetString(dr[o_CINDI_DCLIE]);
				ind.IndirizzoEsteso = SQLUtility.GetString(dr[o_RINDI]);
				ind.CAP = SQLUtility.GetString(dr[o_CCAPP]);
				ind.Comune = SQLUtility.GetString(dr[o_RCOMU]);
				ind.Provincia = SQLUtility.GetString(dr[o_CPROV]);
				ind.Regione = SQLUtility.GetString(dr[o_CREGI]);
				ind.Nazione = SQLUtility.GetString(dr[o_CNAZI]);
				tDoc.IndirizzoDoc = ind;

				lst.Add(tDoc);
			}
			dr.Dispose();
			return lst;
		}
		#endregion
		#region Fatture
		/// <summary>
		/// Reads invoice headers in a shape chosen by the two flags, and the query must supply that
		/// shape's columns. With only IsSoloXConteggioXClienti true, client and address fields are
		/// filled. With only IsSoloXConteggioXAgenti true, agent fields are filled. With both
		/// false, client, agent, date, discount, payment and total fields are filled. With both
		/// true, client and agent fields are filled but totals are not. Key, type and usage flags
		/// are read in every shape.
		/// </summary>
		public static List<TestataDocumento> GetListaTestateFattureFromReader(DbDataReader dr, Boolean IsSoloXConteggioXAgenti, Boolean IsSoloXConteggioXClienti)
		{
			List<TestataDocumento> lstTDoc = new List<TestataDocumento>();

			// These start at 0 and stay 0 for groups the flags exclude; the loop guards each group
			// with the same flag test, so an unresolved 0 is never used to read a value.
			int o_CANAG_SCLIE = 0;
			int o_CINDI_DCLIE = 0;
			int o_TRASO = 0;
			int o_BPEFI_OPEGI = 0;
			int o_RCOGN = 0;
			int o_RNOME = 0;
			int o_NCOCG = 0;
			int o_RINDI = 0;
			int o_TINDI = 0;
			int o_RCITT = 0;
			int o_RCOMU = 0;
			int o_CNAZI = 0;
			int o_CREGI = 0;
			int o_CPROV = 0;
			int o_CCAPP = 0;
			int o_BBLOC_DMAND = 0;
			int o_BBLOC_DORCL_SL = 0;
			int o_BBLOC_DFICL_SL = 0;
			int o_CANAG_SAGEN = 0;
			int o_CANAG_SAGEN_I = 0;
			int o_CAGEN = 0;
			int o_RCOGN_SAGEN = 0;
			int o_RNOME_SAGEN = 0;
			int o_TRASO_SAGEN = 0;
			int o_BPEFI_OPEGI_A = 0;
			int o_CANAG_SAGEN_R = 0;
			int o_DREGI_DMOCG = 0;
			int o_PSCON_ORICA_1 = 0;
			int o_PSCON_ORICA_2 = 0;
			int o_PSCON_ORICA_3 = 0;
			int o_PSCON_ORICA_4 = 0;
			int o_PSCON_ORICA_5 = 0;
			int o_PSCON_ORICA_6 = 0;
			int o_CVALU = 0;
			int o_NDECI = 0;
			int o_NDECI_XCOST = 0;
			int o_AMOCG_SIMPO_V = 0;
			int o_AMOCG_SIVAX_V = 0;
			int o_AMOCG_SFATT_V = 0;
			int o_CMPAG = 0;
			int o_TMPAG = 0;
			int o_TBANC_SNCOD = 0;
			int o_AMOCG_SADDE_1 = 0;
			int o_AMOCG_SADDE_2 = 0;

			// Required in every shape: a missing column here makes GetOrdinal throw before any row
			// is read.
			int o_CRIVA = dr.GetOrdinal("CRIVA");
			int o_YCALE_DRIVA = dr.GetOrdinal("YCALE_DRIVA");
			int o_NPROT_DRIVA = dr.GetOrdinal("NPROT_DRIVA");

			int o_CTIPO_DDOCU = dr.GetOrdinal("CTIPO_DDOCU");

			int o_BUSAT_XSALD = dr.GetOrdinal("BUSAT_XSALD");
			int o_BUSAT_XCTVI = dr.GetOrdinal("BUSAT_XCTVI");
			int o_BUSAT_XCTRI = dr.GetOrdinal("BUSAT_XCTRI");
			int o_BFATT_SACCO = dr.GetOrdinal("BFATT_SACCO");
			// The proforma flag comes from the BUSAT_XPROF column when it is present; if the
			// lookup fails, the empty catch leaves the ordinal at 0, and the row loop then treats
			// the column as absent.
			int o_BFATT_SPROF = 0;
			try
			{
				o_BFATT_SPROF = dr.GetOrdinal("BUSAT_XPROF");
			}
			catch (Exception)
			{
			}

			int o_OELEN = dr.GetOrdinal("OELEN");
			int o_NPROG_IELEN = dr.GetOrdinal("NPROG_IELEN");

			// KDOCU_SESTE is optional in the same way: 0 after a failed lookup means
			// DocumentoEsterno is left as constructed.
			int o_KDOCU_SESTE = 0;
			try
			{
				o_KDOCU_SESTE = dr.GetOrdinal("KDOCU_SESTE");
			}
			catch
			{
			}


			#region IsSoloXConteggioXClienti || !IsSoloXConteggioXAgenti && !IsSoloXConteggioXClienti
			// Both flags false is the full shape, so that case is part of each group's condition.
			// These three tests must stay identical to the three tests in the loop, or a row would
			// be read at an ordinal still set to 0.
			if (IsSoloXConteggioXClienti || (!IsSoloXConteggioXAgenti && !IsSoloXConteggioXClienti))
			{
				o_CANAG_SCLIE = dr.GetOrdinal("CANAG_SCLIE");
				o_CINDI_DCLIE = dr.GetOrdinal("CINDI_DCLIE");
				o_TRASO = dr.GetOrdinal("TRASO");
				o_BPEFI_OPEGI = dr.GetOrdinal("BPEFI_OPEGI");
				o_RCOGN = dr.GetOrdinal("RCOGN");
				o_RNOME = dr.GetOrdinal("RNOME");
				o_NCOCG = dr.GetOrdinal("NCOCG");
				o_RINDI = dr.GetOrdinal("RINDI");
				o_TINDI = dr.GetOrdinal("TINDI");
				o_RCITT = dr.GetOrdinal("RCITT");
				o_RCOMU = dr.GetOrdinal("RCOMU");
				o_CNAZI = dr.GetOrdinal("CNAZI");
				o_CREGI = dr.GetOrdinal("CREGI");
				o_CPROV = dr.GetOrdinal("CPROV");
				o_CCAPP = dr.GetOrdinal("CCAPP");
				o_BBLOC_DORCL_SL = dr.GetOrdinal("BBLOC_DORCL_SL");
				o_BBLOC_DFICL_SL = dr.GetOrdinal("BBLOC_DFICL_SL");
			}
			#endregion
			#region IsSoloXConteggioXAgenti || !IsSoloXConteggioXAgenti && !IsSoloXConteggioXClienti
			if (IsSoloXConteggioXAgenti || (!IsSoloXConteggioXAgenti && !IsSoloXConteggioXClienti))
			{
				o_CANAG_SAGEN = dr.GetOrdinal("CANAG_SAGEN");
				o_CANAG_SAGEN_I = dr.GetOrdinal("CANAG_SAGEN_I");
				o_CAGEN = dr.GetOrdinal("CAGEN");
				o_RCOGN_SAGEN = dr.GetOrdinal("RCOGN_SAGEN");
				o_RNOME_SAGEN = dr.GetOrdinal("RNOME_SAGEN");
				o_TRASO_SAGEN = dr.GetOrdinal("TRASO_SAGEN");
				o_BPEFI_OPEGI_A = dr.GetOrdinal("BPEFI_OPEGI_A");
				o_CANAG_SAGEN_R = dr.GetOrdinal("CANAG_SAGEN_R");
				// BBLOC_DMAND is optional even when agent columns are required; a failed lookup
				// leaves 0, and the mandate-block flag is then skipped per row.
				try
				{
					o_BBLOC_DMAND = dr.GetOrdinal("BBLOC_DMAND");
				}
				catch
				{
				}
			}
			#endregion
			#region !IsSoloXConteggioXAgenti && !IsSoloXConteggioXClienti
			// Only the full shape, with both flags false, needs the date, discount, currency,
			// payment and amount columns.
			if (!IsSoloXConteggioXAgenti && !IsSoloXConteggioXClienti)
			{
				o_DREGI_DMOCG = dr.GetOrdinal("DREGI_DMOCG");
				o_PSCON_ORICA_1 = dr.GetOrdinal("PSCON_ORICA_1");
				o_PSCON_ORICA_2 = dr.GetOrdinal("PSCON_ORICA_2");
				o_PSCON_ORICA_3 = dr.GetOrdinal("PSCON_ORICA_3");
				o_PSCON_ORICA_4 = dr.GetOrdinal("PSCON_ORICA_4");
				o_PSCON_ORICA_5 = dr.GetOrdinal("PSCON_ORICA_5");
				o_PSCON_ORICA_6 = dr.GetOrdinal("PSCON_ORICA_6");
				o_CVALU = dr.GetOrdinal("CVALU");
				o_NDECI = dr.GetOrdinal("NDECI");
				o_NDECI_XCOST = dr.GetOrdinal("NDECI_XCOST");
				o_AMOCG_SIMPO_V = dr.GetOrdinal("AMOCG_SIMPO_V");
				o_AMOCG_SIVAX_V = dr.GetOrdinal("AMOCG_SIVAX_V");
				o_AMOCG_SFATT_V = dr.GetOrdinal("AMOCG_SFATT_V");
				o_CMPAG = dr.GetOrdinal("CMPAG");
				o_TMPAG = dr.GetOrdinal("TMPAG");
				o_TBANC_SNCOD = dr.GetOrdinal("TBANC_SNCOD");
				o_AMOCG_SADDE_1 = dr.GetOrdinal("AMOCG_SADDE_1");
				o_AMOCG_SADDE_2 = dr.GetOrdinal("AMOCG_SADDE_2");
			}
			#endregion

			while (dr.Read())
			{
				TestataDocumento tDoc = new TestataDocumento();

				// The invoice key comes from CRIVA, YCALE_DRIVA and NPROT_DRIVA, not from the
				// CCAUS_SDOCU, YCALE and NPROT_DDOCU trio that the other readers here use.
				tDoc.PkDocDefinitivo.CausaleDocumento = SQLUtility.GetString(dr[o_CRIVA]);
				tDoc.PkDocDefinitivo.AnnoDocumento = SQLUtility.GetIntWithNulleq0(dr[o_YCALE_DRIVA]);
				tDoc.PkDocDefinitivo.NumeroDocumento = SQLUtility.GetIntWithNulleq0(dr[o_NPROT_DRIVA]);
				tDoc.IDElaborazioneBase = SQLUtility.GetIntWithNulleq0(dr[o_OELEN]);
				tDoc.ProgressivoElaborazioneBase = SQLUtility.GetIntWithNulleq0(dr[o_NPROG_IELEN]);
				// Enum.Parse is case-sensitive here, so CTIPO_DDOCU must hold a TipoDocumento
				// member name or a numeric value; anything else throws, and the whole read ends
				// with no list returned.
				tDoc.TipoDoc = (TipoDocumento)Enum.Parse(typeof(TipoDocumento), SQLUtility.GetString(dr[o_CTIPO_DDOCU]));

				tDoc.IsUsataXSaldoOrdine = SQLUtility.GetBoolean(dr[o_BUSAT_XSALD], false);
				tDoc.IsUsataXContoVisione = SQLUtility.GetBoolean(dr[o_BUSAT_XCTVI], false);
				tDoc.IsUsataXContoRiparazione = SQLUtility.GetBoolean(dr[o_BUSAT_XCTRI], false);
				tDoc.IsCausaleXFatturaAccompagnatoria = SQLUtility.GetBoolean(dr[o_BFATT_SACCO], false);
				// With the ordinal at 0, the column was not found and IsFatturaProforma keeps its
				// default.
				if (o_BFATT_SPROF > 0)
				{
					tDoc.IsFatturaProforma = SQLUtility.GetBoolean(dr[o_BFATT_SPROF], false);
				}

				// Any exception while reading the external key is swallowed, so a bad value leaves
				// DocumentoEsterno unchanged for that row only and the loop goes on.
				try
				{
					if (o_KDOCU_SESTE != 0)
					{
						tDoc.DocumentoEsterno = SQLUtility.GetString(dr[o_KDOCU_SESTE]);
					}
				}
				catch
				{
				}


				#region IsSoloXConteggioXClienti || !IsSoloXConteggioXAgenti && !IsSoloXConteggioXClienti
				// This is the same condition as the client ordinal block, so every ordinal read
				// here has been resolved.
				if (IsSoloXConteggioXClienti || (!IsSoloXConteggioXAgenti && !IsSoloXConteggioXClienti))
				{
					tDoc.ClienteDoc.CodiceInterno = SQLUtility.GetString(dr[o_CANAG_SCLIE]);
					tDoc.IndirizzoDoc.Codice = SQLUtility.GetString(dr[o_CINDI_DCLIE]);
					tDoc.ClienteDoc.RagioneSociale = SQLUtility.GetString(dr[o_TRASO]);
					tDoc.ClienteDoc.isPersonaFisicaOGiuridica = SQLUtility.GetBoolean(dr[o_BPEFI_OPEGI], false);
					tDoc.ClienteDoc.Cognome = SQLUtility.GetString(dr[o_RCOGN]);
					tDoc.ClienteDoc.Nome = SQLUtility.GetString(dr[o_RNOME]);
					tDoc.ClienteDoc.Codice = SQLUtility.GetString(dr[o_NCOCG]);
					tDoc.IndirizzoDoc.IndirizzoEsteso = SQLUtility.GetString(dr[o_RINDI]);
					tDoc.IndirizzoDoc.Descrizione = SQLUtility.GetString(dr[o_TINDI]);
					tDoc.IndirizzoDoc.Citta = SQLUtility.GetString(dr[o_RCITT]);
					tDoc.IndirizzoDoc.Comune = SQLUtility.GetString(dr[o_RCOMU]);
					tDoc.IndirizzoDoc.Nazione = SQLUtility.GetString(dr[o_CNAZI]);
					tDoc.IndirizzoDoc.Regione = SQLUtility.GetString(dr[o_CREGI]);
					tDoc.IndirizzoDoc.Provincia = SQLUtility.GetString(dr[o_CPROV]);
					tDoc.IndirizzoDoc.CAP = SQLUtility.GetString(dr[o_CCAPP]);
					//22/09/17: proprietà necessaria al recordset XLS per capire se il Cliente è bloccato o meno
					tDoc.ClienteDoc.IsBloccato = SQLUtility.GetBoolean(dr[o_BBLOC_DFICL_SL]) || SQLUtility.GetBoolean(dr[o_BBLOC_DORCL_SL]);
				}
				#endregion
				#region IsSoloXConteggioXAgenti || !IsSoloXConteggioXAgenti && !IsSoloXConteggioXClienti
				if (IsSoloXConteggioXAgenti || (!IsSoloXConteggioXAgenti && !IsSoloXConteggioXClienti))
				{
					tDoc.CodiceInternoAgente = SQLUtility.GetString(dr[o_CANAG_SAGEN]);
					// The header agent code is copied onto AgenteDoc, so both hold the same
					// string. The address takes its own agent code from the separate CANAG_SAGEN_I
					// column.
					tDoc.AgenteDoc.CodiceInterno = tDoc.CodiceInternoAgente;
					tDoc.IndirizzoDoc.CodiceInternoAgente = SQLUtility.GetString(dr[o_CANAG_SAGEN_I]);
					tDoc.AgenteDoc.Codice = SQLUtility.GetString(dr[o_CAGEN]);
					tDoc.AgenteDoc.Cognome = SQLUtility.GetString(dr[o_RCOGN_SAGEN]);
					tDoc.AgenteDoc.Nome = SQLUtility.GetString(dr[o_RNOME_SAGEN]);
					tDoc.AgenteDoc.RagioneSociale = SQLUtility.GetString(dr[o_TRASO_SAGEN]);
					tDoc.AgenteDoc.isPersonaFisicaOGiuridica = SQLUtility.GetBoolean(dr[o_BPEFI_OPEGI_A]);
					tDoc.AgenteDoc.CodiceInternoDiRiferimento = SQLUtility.GetString(dr[o_CANAG_SAGEN_R]);
					if (o_BBLOC_DMAND != 0) { tDoc.AgenteDoc.IsBloccoMandato = SQLUtility.GetBoolean(dr[o_BBLOC_DMAND], false); }
				}
				#endregion
				#region !IsSoloXConteggioXAgenti && !IsSoloXConteggioXClienti
				if (!IsSoloXConteggioXAgenti && !IsSoloXConteggioXClienti)
				{
					// The registration date comes from DREGI_DMOCG, not from the DREGI_DDOCU
					// column that the DDT reader uses.
					tDoc.DataRegistrazione = SQLUtility.GetDateTime(dr[o_DREGI_DMOCG]);
					tDoc.GrigliaScontiTestata.ScontoORicarica1 = SQLUtility.GetDecimalWithNulleq0(dr[o_PSCON_ORICA_1]);
					tDoc.GrigliaScontiTestata.ScontoORicarica2 = SQLUtility.GetDecimalWithNulleq0(dr[o_PSCON_ORICA_2]);
					tDoc.GrigliaScontiTestata.ScontoORicarica3 = SQLUtility.GetDecimalWithNulleq0(dr[o_PSCON_ORICA_3]);
					tDoc.GrigliaScontiTestata.ScontoORicarica4 = SQLUtility.GetDecimalWithNulleq0(dr[o_PSCON_ORICA_4]);
					tDoc.GrigliaScontiTestata.ScontoORicarica5 = SQLUtility.GetDecimalWithNulleq0(dr[o_PSCON_ORICA_5]);
					tDoc.GrigliaScontiTestata.ScontoORicarica6 = SQLUtility.GetDecimalWithNulleq0(dr[o_PSCON_ORICA_6]);
					tDoc.PagamentoDoc.ValutaModalitaDiPagamento.Codice = SQLUtility.GetString(dr[o_CVALU]);
					tDoc.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXPrezzo = SQLUtility.GetIntWithNulleq0(dr[o_NDECI_XCOST]);
					// NDECI goes through Convert.ToInt32 directly, so a DBNull here throws
					// InvalidCastException instead of falling back. This value is the rounding
					// precision for the totals below, so it must be assigned before them.
					tDoc.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore = System.Convert.ToInt32(dr[o_NDECI]);
					tDoc.PagamentoDoc.InfoModalitaPagamento.Codice = SQLUtility.GetString(dr[o_CMPAG]);
					tDoc.PagamentoDoc.InfoModalitaPagamento.Descrizione = SQLUtility.GetString(dr[o_TMPAG]);
					tDoc.BancaDiAppoggio = SQLUtility.GetString(dr[o_TBANC_SNCOD]);
					// Seven totals kept by position only: 0 to 2 from AMOCG_SIMPO_V, AMOCG_SIVAX_V
					// and AMOCG_SFATT_V, 3 the global discount as a percentage, 4 and 5 from the
					// two AMOCG_SADDE columns, and 6 the first total divided by the global factor.
					// Inserting an entry shifts every later index.
					Decimal[] totaliDoc = new Decimal[7];
					totaliDoc[0] = SQLUtility.GetDecimalWithNulleq0(dr[o_AMOCG_SIMPO_V]);
					totaliDoc[1] = SQLUtility.GetDecimalWithNulleq0(dr[o_AMOCG_SIVAX_V]);
					totaliDoc[2] = SQLUtility.GetDecimalWithNulleq0(dr[o_AMOCG_SFATT_V]);
					// Importo dello sconto globale fattura
					totaliDoc[3] = Math.Round((tDoc.GrigliaScontiTestata.ScontoORicaricaGlobale - 1) * 100, tDoc.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore);
					totaliDoc[4] = SQLUtility.GetDecimalWithNulleq0(dr[o_AMOCG_SADDE_1]);
					totaliDoc[5] = SQLUtility.GetDecimalWithNulleq0(dr[o_AMOCG_SADDE_2]);
					// This divides the first total back by the same factor. For example, 900 with
					// a factor of 0.9 and 2 decimals gives 1000.00. A factor of 0 makes decimal
					// division throw DivideByZeroException, which aborts the whole read.
					totaliDoc[6] = Math.Round(totaliDoc[0] / tDoc.GrigliaScontiTestata.ScontoORicaricaGlobale, tDoc.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore);
					tDoc.TotaliDocumento = totaliDoc;
				}
				#endregion

				lstTDoc.Add(tDoc);
			}
			// The reader is disposed here, so the caller cannot go on to any further result set on
			// it.
			dr.Dispose();
			return lstTDoc;
		}
		/// <summary>
		/// Fills one RigaOrdineUltimoOrdinato per row with the article and its variant parent code,
		/// a four-part row key that includes NumeroRiga, the date, three quantities and the imputed
		/// price with six discount steps. Stored values are copied as read; no remainder or net
		/// price is computed.
		/// </summary>
		public static List<RigaOrdineUltimoOrdinato> GetRigheOrdineUltimoOrdinatoFromReader(DbDataReader reader)
		{
			List<RigaOrdineUltimoOrdinato> lstRighe = new List<RigaOrdineUltimoOrdinato>();

			int o_OARTI = reader.GetOrdinal("OARTI");
			int o_OARTI_XVARI_R = reader.GetOrdinal("OARTI_XVARI_R");
			int o_CCAUS_SDOCU = reader.GetOrdinal("CCAUS_SDOCU");
			int o_YCALE = reader.GetOrdinal("YCALE");
			int o_NPROT_DDOCU = reader.GetOrdinal("NPROT_DDOCU");
			int o_NRIGA_DDOCU = reader.GetOrdinal("NRIGA_DDOCU");
			int o_DREGI_DDOCU = reader.GetOrdinal("DREGI_DDOCU");
			int o_QMOMA = reader.GetOrdinal("QMOMA");
			int o_QSALD = reader.GetOrdinal("QSALD");
			int o_QBOLL = reader.GetOrdinal("QBOLL");
			int o_APREZ = reader.GetOrdinal("APREZ");
			int o_PSCON_ORICA_1 = reader.GetOrdinal("PSCON_ORICA_1");
			int o_PSCON_ORICA_2 = reader.GetOrdinal("PSCON_ORICA_2");
			int o_PSCON_ORICA_3 = reader.GetOrdinal("PSCON_ORICA_3");
			int o_PSCON_ORICA_4 = reader.GetOrdinal("PSCON_ORICA_4");
			int o_PSCON_ORICA_5 = reader.GetOrdinal("PSCON_ORICA_5");
			int o_PSCON_ORICA_6 = reader.GetOrdinal("PSCON_ORICA_6");

			while (reader.Read())
			{
				RigaOrdineUltimoOrdinato ortiUO = new RigaOrdineUltimoOrdinato();
				ortiUO.art_CodiceInterno = SQLUtility.GetString(reader[o_OARTI]);
				ortiUO.CodicePadreVarianti = SQLUtility.GetString(reader[o_OARTI_XVARI_R]);
				// Pk row
				ortiUO.PkRiga = new ChiaveRigaDocumento();
				ortiUO.PkRiga.CausaleDocumento = SQLUtility.GetString(reader[o_CCAUS_SDOCU]);
				ortiUO.PkRiga.AnnoDocumento = SQLUtility.GetIntWithNulleq0(reader[o_YCALE]);
				ortiUO.PkRiga.NumeroDocumento = SQLUtility.GetIntWithNulleq0(reader[o_NPROT_DDOCU]);
				ortiUO.PkRiga.NumeroRiga = SQLUtility.GetIntWithNulleq0(reader[o_NRIGA_DDOCU]);
				// Data doc
				ortiUO.DataRegistrazione = SQLUtility.GetDateTimeWithNulleqMinValue(reader[o_DREGI_DDOCU]);
				// Quantity							
				ortiUO.QuantitaOrdinata = SQLUtility.GetDecimalWithNulleq0(reader[o_QMOMA]);
				ortiUO.QuantitaSaldata = SQLUtility.GetDecimalWithNulleq0(reader[o_QSALD]);
				ortiUO.QuantitaConsegnata = SQLUtility.GetDecimalWithNulleq0(reader[o_QBOLL]);
				// Prezzatura
				ortiUO.PrezzaturaImputata_Prezzo = SQLUtility.GetDecimalWithNulleq0(reader[o_APREZ]);
				// The discount steps are flattened into six separate properties instead of a grid
				// object, each copied from the column with the same step number.
				ortiUO.PrezzaturaImputata_ScontiORicariche_ScontoORicarica1 = SQLUtility.GetDecimalWithNulleq0(reader[o_PSCON_ORICA_1]);
				ortiUO.PrezzaturaImputata_ScontiORicariche_ScontoORicarica2 = SQLUtility.GetDecimalWithNulleq0(reader[o_PSCON_ORICA_2]);
				ortiUO.PrezzaturaImputata_ScontiORicariche_ScontoORicarica3 = SQLUtility.GetDecimalWithNulleq0(reader[o_PSCON_ORICA_3]);
				ortiUO.PrezzaturaImputata_ScontiORicariche_ScontoORicarica4 = SQLUtility.GetDecimalWithNulleq0(reader[o_PSCON_ORICA_4]);
				ortiUO.PrezzaturaImputata_ScontiORicariche_ScontoORicarica5 = SQLUtility.GetDecimalWithNulleq0(reader[o_PSCON_ORICA_5]);
				ortiUO.PrezzaturaImputata_ScontiORicariche_ScontoORicarica6 = SQLUtility.GetDecimalWithNulleq0(reader[o_PSCON_ORICA_6]);
				lstRighe.Add(ortiUO);
			}
			reader.Dispose();
			return lstRighe;
		}
		/// <summary>
		/// Reads only the three key columns of each row into a ChiaveDocumento. The columns are
		/// looked up by name on every row instead of by cached ordinal, and an empty reader yields
		/// an empty list.
		/// </summary>
		public static List<ChiaveDocumento> GetPackingListsFromPkFattura(DbDataReader dr)
		{
			List<ChiaveDocumento> lstPkDoc = new List<ChiaveDocumento>();
			while (dr.Read())
			{
				ChiaveDocumento pkDoc = new ChiaveDocumento();
				pkDoc.CausaleDocumento = SQLUtility.GetString(dr["ccaus_sdocu"]);
				pkDoc.AnnoDocumento = SQLUtility.GetIntWithNulleq0(dr["ycale"]);
				pkDoc.NumeroDocumento = SQLUtility.GetIntWithNulleq0(dr["nprot_ddocu"]);
				lstPkDoc.Add(pkDoc);
			}
			// This method returns without disposing the reader, so closing it stays with the
			// caller.
			return lstPkDoc;
		}
		#endregion
	}
}
