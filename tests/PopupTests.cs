using System;
using System.Linq;
using System.Threading.Tasks;
using BraneLio.Forms.RicercaProspect;
using BraneLio.Forms.UtilityMvvm;
using GalaSoft.MvvmLight.Ioc;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using Xunit;

namespace BraneLio.Tests
{
    public class PopupTests
    {
    }
}
