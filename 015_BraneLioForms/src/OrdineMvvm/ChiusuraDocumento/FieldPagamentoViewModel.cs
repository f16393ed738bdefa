/*
 * Lets the user choose a payment mode from a popup list and reports the choice to the document
 * header through MessagingCenter, on a channel keyed by the conversation id. Any change of
 * IsActive opens the popup through ChangeData. Confirming sets Pagamento and sends the matching
 * entity. Turning IsActive off restores the constructor's code and sends that entity again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Entity;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;

namespace BraneLio.Forms.OrdineMvvm.ChiusuraDocumento
{
	public class FieldPagamentoViewModel : InfoDati_FieldViewModelBase
	{
		private bool _isActive;
		private bool _isModificable;
		private bool _isUsable;
		/// <summary>
		/// Code passed to the constructor; it is restored and sent again whenever IsActive turns
		/// false.
		/// </summary>
		private string _pagamentoOriginal;
		private string _pagamento;

		List<Login.BraneLio.Entity.ModalitaPagamento> _listPagamenti;

		public FieldPagamentoViewModel(string label, string pagamento, List<Login.BraneLio.Entity.ModalitaPagamento> listPagamenti, bool isModificable, bool isUsable, Guid conversationId) : base(label, conversationId)
		{
			_pagamentoOriginal = Pagamento = pagamento;
			_listPagamenti = listPagamenti;
			_isModificable = isModificable;
			_isUsable = isUsable;
		}

		public bool IsActive
		{
			get => _isActive;
			set
			{
				// Only a real change opens the popup, so assigning the same value again does
				// nothing.
				if (_isActive != value)
				{
					_isActive = value;
					RaisePropertyChanged();

					// This runs on both transitions, so turning the field off also opens the popup
					// before the reset below.
					ChangeData();

					if (!_isActive)
					{
						Pagamento = _pagamentoOriginal;


						// Value here is the matching ModalitaPagamento entity, or null when no
						// entry has the original code, as the confirm path also sends the
						// entity.
						MessagingCenter.Send(new ResultValueMessage()
						{
							Value = _listPagamenti.Find(x => x.Codice == _pagamentoOriginal),
							Field = "PagamentoDoc.InfoModalitaPagamento"
						}, $"UpdateTestata_{_conversationId}");
					}
				}
			}
		}

		public string Pagamento
		{
			get => _pagamento;
			set
			{
				if (_pagamento != value)
				{
					_pagamento = value;
					RaisePropertyChanged();
					// Descrizione is derived from the current code and has no setter, so its
					// binding refreshes only through this notification.
					RaisePropertyChanged(nameof(Descrizione));
				}
			}
		}

		/// <summary>
		/// Null when the list is null or no entry has the current code; SingleOrDefault throws if
		/// two entries share that code.
		/// </summary>
		public string Descrizione => _listPagamenti?.SingleOrDefault(c => c.Codice == _pagamento)?.Descrizione;


		public bool IsModificable => _isModificable;

		public bool IsUsable => _isUsable;

		private void ChangeData()
		{
			var items = _listPagamenti.Select(c => new Login.BraneLio.Entity.CoppiaValori()
			{
				Codice = c.Codice,
				Descrizione = c.Descrizione
			}).ToList();

			// Preselects the entry whose code matches the current Pagamento, if there is one.
			var popupSelezionePagamento = new ListaGenericaPopUpViewModel(TranslateHelper.GetLabel("FieldPortoPopUpInfoDatiChiusuraDocumento.Pagamento"), items, items.SingleOrDefault(i => i.Codice == _pagamento), 450, 500);

			PopUpManager.OpenPopUp(popupSelezionePagamento);

			// Cancelling only closes the popup and leaves Pagamento unchanged.
			popupSelezionePagamento.CloseCommand = new Command(() => PopUpManager.ClosePopUp());

			popupSelezionePagamento.ConfirmCommand = new Command(() =>
			{
				// The field is updated before the header is told, so both end up referring to the
				// same code.
				Pagamento = popupSelezionePagamento.ItemSelezionato.Codice;

				MessagingCenter.Send(new ResultValueMessage()
				{
					Value = _listPagamenti.Find(x => x.Codice == popupSelezionePagamento.ItemSelezionato.Codice),
					Field = "PagamentoDoc.InfoModalitaPagamento"
				}, $"UpdateTestata_{_conversationId}");

				PopUpManager.ClosePopUp();
			});
		}
	}
}
