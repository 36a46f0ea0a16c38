using System.Net.Http;
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using System.Security.Cryptography;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;
using pelrilor.Controls;


namespace pelrilor
{
}
