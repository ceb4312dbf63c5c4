/*
 * Holds the app's shared client state as static members of g1AppCore: theme colours and layout
 * sizes, the selected member, cart item, payment and report values, and DataTables that screens
 * read and write between pages. trCheckDeviceType fills the size fields from a fixed table chosen
 * by device type and screen orientation. It takes the device type from a persisted record when
 * isMacTypeRecord finds one, and from strDevType otherwise. Two records, the machine type and the
 * theme colour, live in Application.Current.Properties behind matching read, compare, update and
 * remove methods; the update, compare and remove methods report their outcome as strings beginning
 * with "OK:" or "Error:". Other helpers check permissions and connectivity, edit numeric Entry
 * fields from an on-screen keypad, and test URLs, JSON and numbers, while the constant classes at
 * the end supply the device-type keys those checks compare against.
 */
namespace obleRex
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Threading.Tasks;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    using solleLix;
    using solleLix.Services;

    using Xamarin.Essentials;
    using Xamarin.Forms;

    /// <summary>
    /// Every member is static, so all pages share one copy of each value. A value set on one screen
    /// stays until it is assigned again or a trLoadDef* method resets it.
    /// </summary>
    public class g1AppCore
    {
        /// <summary>
        /// Get-only identifiers; unlike the settable fields below, these cannot be reassigned at
        /// run time.
        /// </summary>
        public static string strAppName { get; } = "onePayCMS";

        public static string strAppType { get; } = "oneCms";

        /// <summary>
        /// trCheckDeviceType uses this only when no non-empty machine-type record is stored. Its
        /// default equals enumDMInfo.Default, so with no record and no change the Default size
        /// table is chosen.
        /// </summary>
        public static string strDevType { get; set; } = "default";

        /// <summary>
        /// Holds the last known orientation, "landscape" or "portrait". trCheckDeviceType keeps the
        /// old value when the display reports neither, so the starting "portrait" is the fallback.
        /// </summary>
        public static string strDevOrien { get; set; } = "portrait";

        public static string strAppMode { get; set; } = "merc";

        public static string strSetupMode { get; set; } = "Cms";

        public static string strMName { get; set; } = "Cms";

        /// <summary>
        /// When this is "sim", trCheckNetworkConnectivity asks the platform INetwork service about
        /// mobile data. Any other value, including the empty default, uses the general Essentials
        /// connectivity check instead.
        /// </summary>
        public static string strNetworkConnType { get; set; } = string.Empty;

        public static string strUMode { get; set; } = string.Empty;

        public static string strMemberMode { get; set; } = string.Empty;

        public static string strMemberPage { get; set; } = string.Empty;

        public static string strPayMethod { get; set; } = string.Empty;

        public static string strSPayMethod { get; set; } = string.Empty;

        public static string strShipMethod { get; set; } = string.Empty;

        public static string strPostAct { get; set; } = string.Empty;

        /// <summary>
        /// Get-only base address for server calls; it is not changed at run time.
        /// </summary>
        public static string strUrlProd { get; } = "http://www.vendor.example/oneBizSuit/";

        public static double dDefProdPrice { get; set; } = 0;

        public static bool isUpdateApk { get; set; } = false;

        /// <summary>
        /// Colours are kept as "#RRGGBB" hex strings. isThemeRecord overwrites strThemeColor with
        /// the stored theme record when a non-empty one exists.
        /// </summary>
        public static string strThemeColor { get; set; } = "#000000";

        public static string strThemeBackgroundColor { get; set; } = "#ECECEC";

        public static string strThemeLoadingColor { get; set; } = "#E86548";

        public static string strThemeButBlueColor { get; set; } = "#2196F3";

        public static string strThemeButRedColor { get; set; } = "#D52029";

        public static string strThemeButPinkColor { get; set; } = "#FAE6E8";

        public static string strThemeLightGreenColor { get; set; } = "#90EE90";

        public static string strThemeLightBlueColor { get; set; } = "#DCF1FA";

        public static string strThemeDarkBlueColor { get; set; } = "#050055";

        public static string strThemeGrayColor { get; set; } = "#5B5B5B";

        public static string strThemeDarkGrayColor { get; set; } = "#303030";

        /// <summary>
        /// The size and margin fields from here on start at zero and stay zero until
        /// trCheckDeviceType assigns them. A device and orientation branch that doesn't set a field
        /// leaves it at its earlier value.
        /// </summary>
        public static double dThemeFontSizeXXS { get; set; } = 0;

        public static double dThemeFontSizeXS { get; set; } = 0;

        public static double dThemeFontSizeS { get; set; } = 0;

        public static double dThemeFontSizeM { get; set; } = 0;

        public static double dThemeFontSizeL { get; set; } = 0;

        public static double dThemeFontSizeButton { get; set; } = 0;

        public static double dThemeHeightButton { get; set; } = 0;

        public static double dThemeSizeClose { get; set; } = 0;

        public static double dThemeSizeIconAVR { get; set; } = 0;

        public static double dThemeLoadingSize { get; set; } = 0;

        public static double dThemeSizeIconSetting { get; set; } = 0;

        public static double dThemeSizeIconEmpty { get; set; } = 0;

        public static double dThemeSizeIconHeaderBar { get; set; } = 0;

        /// <summary>
        /// Thickness(0) means no margin on any side. The field keeps that value until the
        /// TenInchTab or CMPocket portrait branch sets one.
        /// </summary>
        public static Thickness tMercVerify { get; set; } = new Thickness(0);

        public static double dThemeMPFontSizeTokenVar { get; set; } = 0;

        public static double dThemeMPFontSizeTokenVal { get; set; } = 0;

        public static double dThemeMPFontSizeAmtVar { get; set; } = 0;

        public static double dThemeMPFontSizeAmtVal { get; set; } = 0;

        public static double dThemeMPFontSizeQtyCtrl { get; set; } = 0;

        public static Thickness tMarginDevSetting { get; set; } = new Thickness(0);

        public static Thickness tMarginPage { get; set; } = new Thickness(0);

        public static double dThemeSizeIconMember { get; set; } = 0;

        public static double dThemeSizeIconMemberType { get; set; } = 0;

        public static double dThemeMIHeightImg { get; set; } = 0;

        public static double dThemeMIWidthImg { get; set; } = 0;

        public static double dThemeMIFontSizeName { get; set; } = 0;

        public static double dThemeMIFontSize { get; set; } = 0;

        public static double dThemeFontSizePTotal { get; set; } = 0;

        public static double dThemeSizeIconPayMethod { get; set; } = 0;
  
        public static double dThemeSizeImgQR { get; set; } = 0;

        public static double dThemeSizeIconStatus { get; set; } = 0;

        public static double dPayStatusIconSize { get; set; } = 0;

        public static double dPayStatusTitleFontSize { get; set; } = 0;

        public static double dPayStatusDescFontSize { get; set; } = 0;

        public static double dThemeSizeIconShipErr { get; set; } = 0;

        public static double dThemeFontSizeShipErrTitle { get; set; } = 0;

        public static double dThemeFontSizeShipErrMsg { get; set; } = 0;

        public static double dThemeFontSizeShipErrButton { get; set; } = 0;

        public static Thickness tMarginShipErr { get; set; } = new Thickness(0);

        public static double dQrWhatsappQRSize { get; set; } = 0;

        public static double dProdInfoImgWidth { get; set; } = 0;

        public static double dProdInfoImgHeight { get; set; } = 0;

        public static double dProdInfoFontSizeName { get; set; } = 0;

        public static double dProdInfoFontSizeInfo { get; set; } = 0;

        public static double dProdInfoFontSizeQty { get; set; } = 0;

        public static double dCIPhotoHeight { get; set; } = 0;

        public static double dCTotalFontSize { get; set; } = 0;

        public static double dCPUnitFontSize { get; set; } = 0;

        public static double dCPInfoFontSize { get; set; } = 0;

        public static double dCRemarkFSize { get; set; } = 0;

        public static double dCRemarkIconSize { get; set; } = 0;

        public static double dCColSpacing { get; set; } = 0;

        public static double dCIconSize { get; set; } = 0;

        public static double dCIErrconSize { get; set; } = 0;

        public static Thickness tCInfoMargin { get; set; } = new Thickness(0, 0, 0, 0);

        public static Thickness tCQtyMargin { get; set; } = new Thickness(0, 0, 0, 0);

        public static Thickness tCFrame { get; set; } = new Thickness(0, 0, 0, 0);

        public static double dThemeSizeIconAppUpdate { get; set; } = 0;

        public static string strImgNotFound { get; } = "iVBORw0KGgoAAAANSUhEUgAAASwAAAEsBAMAAACLU5NGAAAAGXRFWHRTb2Z0d2FyZQBBZG9iZSBJbWFnZVJlYWR5ccllPAAAADBQTFRFAQAAEhERIyIiNDMzRUREVlVVZ2ZmeHd3iIiImZmZqqqqu7u7zMzM3d3d7u7u////CM0sNwAABtBJREFUeNrt2j9sJGcZx/Hvrn32+taXTEGRSEC2oIzurkQ6oXOQi0AieemouC0oKAh3BSXFSEhoLgHWuYoC5EOKKDkjXYGwYA6Q0HV2mgCVkxwgRGPi++PdW3t/Kd53Zt8Zr30T7ea8xTONZ/2Odz6aP+/zvM9jNJMbxjKWsYxlLGMZy1jGMpaxjGUsYxnLWMYylrGMZSxjGctYxjKWsYxlLGMZy1jGMpaxjGUsYxnLWMYylrGMZSxjGctYxjKWsYxlLGMZy1jGMpaxjGUsYxnLWMYylrGeK+sRdCWp53+WtpjGWbEuzCZrfjZZdGeT9eXZZJ2bTRZ3AtYgubk9jnU/SSX9L/lp/vlX+VGHyc3d/MMgSdLpsC6OWP+NoP7zIqsH3VtQv6P/AG9Kkm4BbzyCVFK/BfPpCk1J+gCovTUV1mLOGkQA9bTM+gnA0mEE1LYl/RuAH0IqDVcAGo7VjwBqG5OzWpBmrHUAWCqzIgDeBf+GXMZvqfQg229K6rjdxuSsX8NVz3oanK3ACreGdEBw4ErA6gNf+DqwMTHrD9DwrI9gYfvwBlwss94YxsDC7t9hXtqEhe3DDpDqKfAj3Xes9+GKdNdd0slYaRu2HSuGVDqM8puQseYdriu1qUttSN2DmOoRfFHSn6EpdVzM6DzzLlZgvQ9rjuU9MfUS64J0BHVJt0FDsuNItePuWB+aUuQu08f5F0zA6kGjB10N4BVJ2oftIuuqpIhFSTugAVzyx6W67QktmhrAV5MkSX6cf8EELK1Q+wd01YPrkvQkn/Iz1nVJKyxJ+j+Ex6WKWZQk3aAZvhwbk7Puwbc9q5R85dOpJDcxeVZ2XJoHgrjI6k7O6sHcDLLUcl908k08xrqW38R19/JpxbG+l7gtnQJr07GyR/6TY498kRUcl+oe7Eoa4h757rQyiNTP2qdNEEWWwgliH9YkPYamNJqIp8EatvDTaS2V+hybTkusDmxIA/yDOb+rYcdPpwuSdHNvKizdJgg+nVHsOIG1EwSfYQTnkm+54LMDb0p3eWlvKqzHnB6qS6xeGKo3g1DdA77yGv6VmJg1jE5PbEqsLH+BNEuxiMLEZm46V0uxO/VTl8XdeRbrIEgD9VeAV92wv47fmc6zla+uT0qaSyzdBa5kf/ybVu0barl18AcA35x6DaK4xDh5+2fyy8LnIbyYLTH+NAOlkd8nybab8a99hr/63Fk78PKejtrPTpSfK+sAmFuNeGbm93xZw2wVtDxbZbd/OVUtnS2WbgHwg5krUt7/7urrv7WSrrGM9Xmz/jK3rV6SlIPhO/n+scGpsA5Pr0gdRXwpy2jG11WPDU6FdQBzpwz3oHEWrE84tZZxVqx1/Hr6hJsIy2fBauPXySeyN86AdVRY7YxLXv6oM2D1wHekiu9n2AXIz5z3CWIa+SHZYLVeQUXWPnRgV1n1xVVugi4AvJidedQniGm4Q0asir2CiqxNeJAt9nez4uOwDbBYYgV9gpjFdlaDd4NVewUVWR3O9eCSdOBeyHXmpIfBGn7ECvoEcbZ7vbTWbkyHNYTzQzgvHcELWZX0xjhW2CfIWec9q3KvoBqrD5d8CahNQ66qNgC+r7+VWGGfIIbaz/Qe1PbcYOVeQTXWQ+hqE/akTeq+RunKaPpdkRX2CWL4Wla98FWvir2Caqx7sKt96EoPYUM7sKcP82ZxwCr0CWIXsB7DVceq3CuoxrrheydXpT6sKWbBXze5LkDOKvQJYlf5OwoGK/YKqrEilnzckyKWFbGs7KTqhKxSn2DJw5ezwYq9gkqsPsyvrq5GLEiKWejDmgrl9pAVFuSbeeW7xOpOgfU4+7KaK3Q8gI0ZYO2E1/4JtKlLijk39iZeO3YTo9FNrNgrqMTKp0XWXFGbhqRNav6kxUf+FZ82phn8MBis2CuoxGrlrAs+urzgotzxCUJjJohHsJYNXpweawDNra2tra3LNIJE9YnLwDaLrLBPEMOr8r/ygxV7BVVYeXXRtVT2cVnE0djgszMu+NRHTYRqvYIqrA/hTrDTyxLCeFyo7o0L1c2giVCpV1CFtZ7Fiidw3aUT2ccxiU1nDGujlNjMTeNqXfZNXT11z3rHxRef2ZTTwINCGrgC8HKeBlbtFVRgHfp/d5PUoiHpXvaaD1Zg7ljSPOoTxDR6LVjYLSbNFXoFk9Ugjn4xrnNQ6BMMkrcLd6xar8AKScYylrGMZSxjGctYxjKWsYxlLGMZy1jGMpaxjGUsYxnLWMYylrGMZSxjGctYxjKWsYxlLGMZy1jGMpaxjGUsYxnLWMYylrGMZSxjGctYxjKWsYxlLGMZy1jGMtb0t08BqJhjZJYwBXkAAAAASUVORK5CYII=";

        public static string strImgStatusErr { get; } = "iVBORw0KGgoAAAANSUhEUgAAAIAAAACACAYAAADDPmHLAAAKf0lEQVR4nO2dbYwdZRXHH6DFUAgYTINgURFoCAtqvWK90jvnzDm32xeXSoVShUQ0togfIIKGJhASJZIFNZLU8iYvhdigLSGlYpEqUApUge3LalteLFSgPGfm7rIlLYW2kO3jh7uLXbq7vXP3zj33zj4n+X3abPI/5/+fydyZZ54xJoMVB8EpURjMFIarheD3luAJYewQhi3CsE0IYyHYJYxOGJ0Q7BLCuO9vm4Wxo/w/cKeEcFVEMCNC/Lx2X74GKcnlxsWMbTbERZaw8yNTU8AS7rGMGyOChVEYzNyezx+l3f+oLEE8Q0K4SghWWca9aZo+fCDgfSF41BJc0YV4mvZcMl1dQXC6MNxgCV/WMvyQEG6OQri+RHSq9rwyUSWiU6MQrhfCTermJj07MGywhAukOOWz2nNsuooRvy4Eq7RNrFkYCFbYYjBJe64NXxFDKARPahuWGgQrBfGr2nNuuIqKiJbwWXWD6nVGYPx7xHCO9tzVqwvx05ZgqbYhSmeD/cJ49zuIn9T2oe7ljDlcGK4Uhp3qRmhD2B0xXqrtSd3KFoNJluBf6oNvMCzB2m6eMlHbn9TKIY4RwnZh6NUedqNiGfZFhD9zxhym7VdNKw6CUyzDBu0BNw0Ea0rMJ2j7VpOSEC4Txt3qQ20yLOE7MWObtn9V1/Z8/ihhXK49yGbHhrhI28vE1YV4jBA8rz28zEDwqGtpOVLb14oqKhTGC8O/1YeWOeBpyeXGafs7bPUgThDC/+oPK6MQrttRLB6n7fOg1YV4miV8S31IWYdwU1QojNf2e0B1FwonWgarPpzRAuGmLsRjtH03xhizM58/3jK8oj6U0cczLpcbq2r+9nz+qLTX4dWciy508e13utJz613c0enijk5Xem69i26/w8lFF+jrS4AlWOGMOVzFfJfLjRXG1dpDqJRo5jQX/+WvrrSn15X2ucHZ0+vi5X92Mn2qut6KIfyDSgCEcYl685VSDF28rnNo4z9G/PRafc3JQnBdXc2PGC9VbzoB0S9vrNj8fqIFC9R1Vw702jA8ty7ml4hOFYb39JuunLhjY+IAxI+vVtedCMIo9XsEDnFM+e2aBmi4UqaSK727L3kAtpf0tScOAaxMNQBCcJt6k0mZPSux+f2oa68KuDId8xmn6zdXBRddWH0ALvy2vv5qQDyjpua7lpYjLeF29caqYe6c6gMwd46+/iqwBGtrGgBhuFG7KR+AxFxSE/O7ecpEIfywARryAUgCYXdNnhdYhn+oN+MDUBWW8HcjMj9mnKvdhA/AyIgRz6rKfGfMYZZwq3YDPgAjhOCh0Xv0+wA4IdgfceHMxAFoujt+PgBDYgn/mMz8MLxAW7QPQC2B3kRb2GTm6PcBODAE91dqfkFfrA9AzSH4oKJX0YXhTnWxPgAphQAvH9Z8hzjGEuxQF+oDkAqW8Nnhj36C2doifQDSpQdxwnABeEhboA9A2sC1g5oft7YeLQQf6Av0AUgTS7h10ABYgu9qi/MBqA9dQXD6wad/xru1hfkA1I0fDRIAeKMBhPkA1AOCZQPMLy/1bgBhPgB1wTL0DDz6y/v4qAvzAagfpTD80oE//5ZpC/IBqDdw9QEByPCuHj4Ag0PwgDGmvORbXYwPgEYA1pdvACGepS7GB6DuWMa9fReAGVr84QOQiO5C4UQjDNdqC/EB0CEKQzDCcL+2EB8AJQjmm8x/qcMHYEgsw80m83v3+wAMF4B7jGX4j7YQHwA1lpumfe3bB2DkEKwxlvFtdSE+AEoBwE3GEryvLsQHQAXLYI22CB8ATeA9Yxn26QvxAdDAMuzz1wCjOABC2J3tR8E+AIcAtpnMf97FB2BILGGnsQRrtYX4AKjxjBHGxxpAiA+ABgQrjWX8k7oQHwAtljT3JpAVEM3+VvUBOP88df1pYhl+0XR7/ydmKg//lZCh2NOrrz1twuBiU2LIqwtJmXjLK8kD0LlFXXf6AQhz5i3mT6kLSZno1tsTByC65RZ13WkTt7Ye3f9e4E5tManSNsPFb0QVmx9vfd3J9FZ93akC8v9Xwxn/qS8oXaLvf6+yELz0qosu/o663jqw+qMARAQLG0BQ+iGYOc1FSx5w8ety0AVfadubLrrrHifTiuo664Fl+NWBewOcry2o7kxvdXLZPCc//IGTVtbXU2/CcNrA7WEYetVFeeoD4YeupeXIj28Q8YK6ME+9AvDUQTuERIQ3qQvz1IUohOsPCoBlmKotzFMfSgz5gwLgEMcIwS5tcZ60gdKQXxwXwrv0BXpSheC3g5pvjDFRGIK6QE/KASh8ZcgA9F0LvKku0pMS8Nqw5vcF4GZ9oZ6UAjD4PsEHVlwMztYX6kmDt4k+c8gAGGOyv1B0FGIJVlRkvjHG2CIWtQV7aksX4pcrDoAxxgjBem3RnhpBsDKR+cYYE4XBTHXhaTGrzUXt7S66Z3GZ9nYns9r0daVE4qM/s2eBWW0uXvrg0CuBlj6YvSAQrKrK/PJZIPymegM1NL/04tZDrwh6cWumQhBR4WtVB6DvLPCodhO1oPTSq5WvCezYqK63FljCxSMy3xhjehAnWMa92s2MhKj9puSrgttvUtc9QvPf2ZnPHz/iABhjjBBep93QSEhy9GfmLEAwvybmG9P3qJjhNfWmqg1Ata+GNYD26szHdTUzv78ihlC9MR+AyvrlwhdrHgBjjBHCW7Sb8wEYHstwTSrmG2OMy+XGWsaN2k0mDkAV1wCll15V150YgidTM7+/hOhzwvCeerMJiBYuSv4rYOEidd3JzMe4Zlf9h6qYca56wwlJdBZotqOfYH+Jgm/Uxfz+kmb70uj8ea60Y/ehzd+x28n8efp6E2AJf15X840xxs2Zc4QleEK7+UTManNxR+cwv/07m+82cP/XvzRKcrlxlmGD+hCSMn+ei++9z8UrHytz731Nd9T3mb9qyCXe9aqd+fzxlvBl9WGMMizBWjdjxidUze+v7kLhRMtgtYcyaiDc3IV4jLbvA6qbp0wUBlEfTtYh3FRiPkHb70HLBsHJwrBNfUgZxTJs2FEsHqft87AVFQrjhWGL9rAyB8GTksuN0/a3otpRLB4nhOvUh5YRLOMjDnGMtq+JKm5tPdoyPqI9vGbHMtyq7eWIKiL4cea/S5SK8fj2gH18mrm6EE/L/HcJamk+4eNRoTBe27ealsvlxlrCXwvBfu0BNyqWca8Q/kTbq1QrYjjH/0oYBII1peKUL2j7U5dyc+YcETH+VBh3qw9eG8JYGC/R9kSluqeee5IwPqxuggrQKwS39UyefKy2D+olYTitGZeaVYslWGGLwSTtuTdcSRhOy+zeBOWL3+VxMThbe84NX3EYshCsUTetJkCvECyLuHCm9lybrqIwbBGGGyzDK/pGJj7inxeGq7unnnuS9hwzUbYYTCpvZ9vATxsJ1lvCBT2IE7TnlemKi8HZluEaIXxKCD7QMxzfFcaHhfByGwQna89lVFbP5MnHShheYAkX1+EG025h7BDC39giFrV79zVEdQXB6THBeZbhGktwrzCuLj+ehi3lj2VDacC+yAS7yjdkYJsQbhaGF4Tgb5bhVktwhS1iMaun9f8BWF9INduNRgAAAAAASUVORK5CYII=";

        public static string strImgStatusOK { get; } = "iVBORw0KGgoAAAANSUhEUgAAAIAAAACACAYAAADDPmHLAAAKLUlEQVR4nO2dW2wU1xnHT4x3vhMhVBRUalUlDZCKJFJvERE8UAnUhMoPpXZ2v7OuKiRTBR5CaUmk0L4glstDpD40ahpaIUVCUEFlKu/5ZmGLZci6SqyESwAXP5hbA7zgRpEwAROCEqYPu2sw3jV7mZlvLucv/aQIRZo53++b8VzOnBUigpE2zgc71Q6ErwOpXUB4VJI6DoTDQHhJEl4DUjckKUeScor/jdeA8BJodbb0/x4FUrtAq9fATrVLG+dzj8vkwfTg44lc+oeWxrQktUWS2g+kzoDG22WxbgMabwOpM5LUfklqi6UxbVHyByLfDtzliFUgl/weaPVbIPyXl8JrawjMg53aAIRPc9cl0rFyyWckqe2g1Tku4Y9uCHVOktpm5ZLPcNcrEoFseqFFajMQDnPLrbsZCIctUpshm17IXcfQJUHJxaCxj1uie2cG7EtQcjF3XQOf1hwui5L4So3QmsNl3HUOXKRWL0pS/+YW5B/4vmkEIYQ4hG2yeEsVACks7BOHsI1bg/9xMi1A+BvQOBYACayAxjHQqVeFIx7j1uJLErn080DqY+7CBw6Ng5bG57j9eJcenCE17gCNX7EXO6CUarNN9OAMbl2uRh5MLpAaB7kLHBo0DsqDyQXc3lyJRaku0HiTvaghAzTetCjVxe2v8WQ7Zst4X+G7xX6R7ZjNrbO+9K2eCaTeC0DxIgFoPCL6Vs/k1lpbsh2zpcZj3EWLIB8G/0zQ2zkXNP4nAMWKJEA4JHo753JrrhzdNQ8IL3AXKeoA4XmRwye5dU9Ob+ec4lQr/gLFAdDqoujtnMOtvRhaNUuSOs5dlNih8ZigVbN45Re6pdRYYC9GTAHCo6LQLZnkL28Fwhx3EeIOEJJwMi2++5ek9nEP3lBuAvUXX+VbduoX3IM2TMbS2OmLfJntego0XucesGEyoPG695NLnEyLNFf8gQU0HvH0ekCSynAP0vBIMl7JXwFafR2AARqmAbT6WuZSP3XXfnE2z0nuwRlqBU+4OqsI7NRG/kEZ6gHs1EZ37Odf/o6Z0RM+gPBzobvmNe0fCDX3YAwNovEfTcm3cqqDfRCGZlnRcANIwoEADMDQFDjQmPxsajn/zhtcIZtabo7+WFPnWcAc/RGknrOAOfq9ZVH/eueVU+8420d6nO0jPc4rp95xFvWv93SboNXhmuSX1uJhL1IUacuvcd6+eMiplj1XCk5bfo1n269p7SJpXvh4Jn9o7JOq8ssZGvvEyybITG/fEY+Z2b3us2RgU03yy9l7dcCT/QDCC9OuQ2Au/ryRP3b3Vs3yy/HqmiBhp5dWbQDQ6m/cBYsSjcp3HMdZObjVk30Cwrcq2z+5LiE1/o+7aFGhGfleNoAkNSpOrkuY03+A5TuO4ywZ2OTdPlZ6JiDN1X9g5F8Z/9Tr/Zx6NyA1fsRdvLDjhnzPj35SztRHw9mO2UB4j7uAYcYt+WtP7/R8X4HUF+IwPjHh37z355c/dnfchyP/PlZOddy//SN8i7uIYSWM8iU9dDto/v43xsrBraGUL0k5UuNHDzwAMku21sva0zubEs8qn4pL1E5cAHIXM2y4IX9o7DKb/DIi2zFbJOz0Uu6Chgm35Hv52rdWEnZ6qZA2dnPtwKL+9c5LH2Sclz7IeD4hwsivgI3dQmr1pp8bbcuvcbaP9DiXxz+dUhyvJ0QY+VPICNDqn35tcMnAporiH8zY3VvsfxsfZs+VQhTlFz8cAa0O+7Gxtvyamm+ZgtQEkZVPpXmCfj0D2Ht1oK6iBaEJoixfkio+CwDCEa83tKh/fUPFG7t7i+3iMPLySTlAOCIkqVGvN7RycGsTRfR0kmRs5UtSjtR42ZengM00gJ9NUOvM3UjILzIqgPCOH4VtvqjeNkEM5TtAeMeXBpCknLcvVf8ggrsJ4ih/ogGkD9cAZYbGLgeuCeIqv8SokBov+7XBYrGD0wQxl1+8C/DjNvDhotvXTrA3QS1PJaMsX5IqPgfgmgxS74Ohak3QqHw35u+FWj4pRxIO+PYo2Ksm2HOlwCJ/79WBkMsvPQr282UQdxO4KZ9bnkvs9v11MFcTGPkVybBOCPGrCYz8yliU6grUlDAvmsDIr04iiz8K3KRQN5vAyJ+eiV8iDdq0cDemX+25UnBF/hvDu9nr4RGjgf4wxI0maDZ+fKfHxwMfiAb10zDOJoi2fOVIrd4MxcehHE0QefmkHlok4jA+EeSfg/GzCeIgHwjviHw7TFoiAEid4d4xziYYuzvu5bo8AaPC2sFBeCL4KIpf4457Ip97BrKfWBr/MLUBQrJIVPHe3r0miJt8SeUHQA/n5LqE9HF2UBCaII7ygfC/VVcLDdNCkc3OLoqjfElq8u1fWP8MNNsE4Z/I0TiVT//lFBeLvsC9k/U2QT3vD+IsH0idqS6/fBYI6YKRtTRBnOVLqvHHJMP8gxFrT++senEYhSlcTcknvCfy+M1HNkDxLBDen4xpy69x1PE/OjtGDjg7Rg44bwzvDsXqIz40gK5JvhDhuxg0PFL+vQQlf1xzA4T9LGCY0gC1H/3mLBAtGjr6zVkgOjR09E80gFYvcg/A0BwJSi5uuAGEMD8fH3J2NyVfCCGE7poHhJ8HYDCGetD4mejtnNN8AwghwE5tZB+QoT5s7HZFvhBCiB6cIQlPsA/KUBsaC+7JLyVhp19gH5ihJqyD6WddbwAhwvuiKE7U9MKn4TiZFqnxGPcgDVXkk3rPO/mlyGzXU6DxOvdgDVMYFfTLb3neAEIIYWnsDMCADSVK33Ss8EV+OUDqT9wDN0ywxVf5QgghCstbgZACMPi4s084mRb/G0AIIQrdEgiPBqAIsQQIc6KwvJVHfjm0ahZodZa7GLFDY0EUuiWv/HKo69ug1UX2osQEIBwWtGoWt/ZJkYde/i4QnucuTtQpyvfpdq/u9HbOBcIh7iJFFSDMi378Brfm6VNcdOpD7mJFDYvUu6IHZ3DrrS19q2eCxiPcRYsMGrdyK60/hW4pSf2dvXghBkh9YVHqV9wqm4pFqS7QeJO7mGEDCM9bGr/P7c+VyIPJBVLjIHdRwwJoPBC427ym04MzJKltoPEr7gIHFdD4JdipDdyqPE0il34eSH3MXezAoXHQ0vgctx9/4mRaQKdeDdoStUziP5Okfl112ZZI5xC2SVL72CUwAIT3LFLvujZ1O8xp1amfSML3uaX4Jl9jX8JOv8Bd98ClNYfLQGMftyAPj3pq+lOtOCRBycVRagQgpMjc0/sZyKYXWqQ2A+Ewt8QGpJ+ytPq9yOGT3HWMREprF20Drc5xy51G+rBFajNk0wu56xXpWAfTzwLh66BVP2j8kk24xttAmAc7tQEIn+auSzzTt3omaPVzINwJhKdA422PhZ8Crf4Mdqpd9ODj3MM3qRBp43ywU+2g1WtAaldp4upx0OosEF6ShNeA1I37p251o/hveKl0vXEctOoHUn8Fwt+BVj+L6t/y/wOuHw2rjK1s5AAAAABJRU5ErkJggg==";

        /// <summary>
        /// Values for the item currently picked for the cart. trLoadDefVarProd resets all seven of
        /// these, including strCAct below, to empty or zero.
        /// </summary>
        public static string strCSelId { get; set; } = string.Empty;

        public static string strCSelCode { get; set; } = string.Empty;

        public static string strCSelRemark { get; set; } = string.Empty;

        public static string strCSelTotal { get; set; } = string.Empty;

        public static string strCAct { get; set; } = string.Empty;

        public static double dCSelQtyStock { get; set; } = 0;

        public static double dCSelQty { get; set; } = 0;

        /// <summary>
        /// No trLoadDef* method resets the report fields, so they keep their values until they are
        /// assigned again.
        /// </summary>
        public static string strSelRptId { get; set; } = string.Empty;

        public static string strRptModifyItem { get; set; } = string.Empty;

        public static string strRptModifyOldDocId { get; set; } = string.Empty;

        public static string strRptModifyOldTxnId { get; set; } = string.Empty;

        /// <summary>
        /// Every device branch of trCheckDeviceType, in both orientations, assigns all four alert
        /// sizes, so these are non-zero after any call that matches a branch.
        /// </summary>
        public static double dAlertIconSize { get; set; } = 0;

        public static double dAlertFontSizeTitle { get; set; } = 0;

        public static double dAlertFontSizeMsg { get; set; } = 0;

        public static double dAlertFontSizeBut { get; set; } = 0;

        /// <summary>
        /// trLoadDefMemInfo resets all eight member fields together, from strMemID to strMemImg.
        /// </summary>
        public static string strMemID { get; set; } = string.Empty;

        public static string strMemCcode { get; set; } = string.Empty;

        public static string strMemName { get; set; } = string.Empty;

        public static string strMemSn { get; set; } = string.Empty;

        public static string strMemRfid { get; set; } = string.Empty;

        public static double dMemBal { get; set; } = 0;

        public static string strMemPoints { get; set; } = string.Empty;

        public static string strMemImg { get; set; } = string.Empty;

        public static string strSelTable { get; set; } = string.Empty;

        public static string strSelPax { get; set; } = string.Empty;

        /// <summary>
        /// trLoadDefPayInfo clears these first four payment fields. strPayMsg, declared just after
        /// them, keeps its value.
        /// </summary>
        public static string strPayTxnId { get; set; } = string.Empty;

        public static string strPayDocId { get; set; } = string.Empty;

        public static string strPayReceipt { get; set; } = string.Empty;

        public static string strPayStatus { get; set; } = string.Empty;

        public static string strPayMsg { get; set; } = string.Empty;

        public static string strEwalletService { get; set; } = string.Empty;

        public static string strG1MKeyEacc { get; set; } = string.Empty;

        /// <summary>
        /// Wallet code, name and key are held in two separate sets, one prefixed Scan and one QR,
        /// so setting one set leaves the other unchanged.
        /// </summary>
        public static string strScanWalletCode { get; set; } = string.Empty;

        public static string strScanWalletName { get; set; } = string.Empty;

        public static string strScanWalletKey { get; set; } = string.Empty;

        public static string strQRWalletCode { get; set; } = string.Empty;

        public static string strQRWalletName { get; set; } = string.Empty;

        public static string strQRWalletKey { get; set; } = string.Empty;

        public static string strSSID { get; set; } = string.Empty;


        /// <summary>
        /// Each shared table starts as an empty, non-null DataTable, so a reader can check
        /// Rows.Count without a null test. Assigning a new table replaces it for every page.
        /// </summary>
        public static DataTable dtRptList { get; set; } = new DataTable();

        public static DataTable dtRptItem { get; set; } = new DataTable();

        public static DataTable dtClone { get; set; } = new DataTable();

        public static DataTable dtEwalletTxnInfo { get; set; } = new DataTable();

        public static DataTable dtMercSetup { get; set; } = new DataTable();

        public static DataTable dtMercInfo { get; set; } = new DataTable();

        public static DataTable dtCustInfo { get; set; } = new DataTable();

        public static DataTable dtPayMethod { get; set; } = new DataTable();

        public static DataTable dtPayReturn { get; set; } = new DataTable();

        public static DataTable dtApps { get; set; } = new DataTable();

        public static string strPathDev { get; set; } = "/dev/";

        /// <summary>
        /// A fixed, read-only run of dashes separated by spaces.
        /// </summary>
        public static string strDash { get; } = "- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -";

        /// <summary>
        /// Clears every member field to empty or zero, so no value from a previously loaded member
        /// remains for the next one.
        /// </summary>
        public static void trLoadDefMemInfo()
        { 
            strMemID = string.Empty;
            strMemCcode = string.Empty;
            strMemName = string.Empty;
            strMemSn = string.Empty;
            strMemRfid = string.Empty;
            dMemBal = 0;
            strMemPoints = string.Empty;
            strMemImg = string.Empty;
        }

        /// <summary>
        /// Clears the transaction id, document id, receipt and status. strPayMsg and the wallet
        /// fields are not touched here.
        /// </summary>
        public static void trLoadDefPayInfo()
        {
            strPayTxnId = string.Empty;
            strPayDocId = string.Empty;
            strPayReceipt = string.Empty;
            strPayStatus = string.Empty;
        }

        /// <summary>
        /// Resets the selected cart item, including its action and quantities, to empty or zero.
        /// </summary>
        public static void trLoadDefVarProd()
        {
            strCAct = string.Empty;
            strCSelId = string.Empty;
            strCSelCode = string.Empty;
            strCSelRemark = string.Empty;
            strCSelTotal = string.Empty;
            dCSelQtyStock = 0;
            dCSelQty = 0;
        }

        /// <summary>
        /// Maps Essentials' MainDisplayInfo.Orientation to the lowercase words that
        /// trCheckDeviceType compares against. Any other reading returns a string that begins with
        /// "Error:", and callers detect it by that prefix.
        /// </summary>
        public static string trCheckOrientationDis()
        {
            string strResponse = string.Empty;

            if (DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Landscape)
            {
                strResponse = "landscape";
            }
            else if (DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Portrait)
            {
                strResponse = "portrait";
            }
            else
            {
                strResponse = "Error: Cannot define orientation display!";
            }

            return strResponse;
        }

        /// <summary>
        /// Returns only "Connected" or "No Connected", so callers must compare against these exact
        /// strings.
        /// </summary>
        public static string trCheckNetworkConnectivity()
        {
            string strResponse = string.Empty;

            if (strNetworkConnType == "sim")
            {
                // The INetwork implementation is resolved per platform through DependencyService
                // on every call.
                bool hasInternet = DependencyService.Get<INetwork>().IsMobileDataConnected();
                if (hasInternet)
                {
                    strResponse = "Connected";
                }
                else
                {
                    strResponse = "No Connected";
                }
            }
            else
            {
                // Only NetworkAccess.Internet counts as connected here; ConstrainedInternet,
                // Local, None and Unknown all give "No Connected".
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    strResponse = "Connected";
                }
                else
                {
                    strResponse = "No Connected";
                }
            }

            return strResponse;
        }

        /// <summary>
        /// Sets the theme size fields for the current device type and orientation. The order
        /// matters: the device type is settled first (stored record, else strDevType), then the
        /// orientation, and only then is a branch chosen, because both feed that choice. Example:
        /// with no record and strDevType "default" in portrait, dThemeFontSizeM becomes 18; after
        /// rotating to landscape and calling again, it becomes 16.
        /// </summary>
        public static void trCheckDeviceType(string strReload)
        {
            string strResponse = string.Empty;

            // isMacTypeRecord copies a stored record into g1SetupCore.strUDeviceType as a side
            // effect, so strDevType is copied there only when no non-empty record exists.
            if (isMacTypeRecord() == false)
            {
                g1SetupCore.strUDeviceType = strDevType;
            }

            strResponse = trCheckOrientationDis();
            // An "Error:" result leaves strDevOrien as it was, so an unknown orientation keeps the
            // last layout rather than picking a new one.
            if (!strResponse.StartsWith("Error:"))
            {
                strDevOrien = strResponse;
            }

            // Only the Default type has a landscape table. Any other device type in landscape
            // keeps the sizes already held in the fields.
            if (strDevOrien == "landscape")
            {
                // This is plain string equality, so the device type must match the constant
                // exactly, including case.
                if (g1SetupCore.strUDeviceType == enumDMInfo.Default)
                {
                    dThemeFontSizeXXS = 7;
                    dThemeFontSizeXS = 10;
                    dThemeFontSizeS = 13;
                    dThemeFontSizeM = 16;
                    dThemeFontSizeL = 20;
                    dThemeHeightButton = 60;
                    dThemeSizeClose = 40;
                    dThemeSizeIconAVR = 35;
                    dThemeLoadingSize = 50;
                    dThemeSizeIconSetting = 50;
                    dAlertIconSize = 100;
                    dAlertFontSizeTitle = 25;
                    dAlertFontSizeMsg = 18;
                    dAlertFontSizeBut = 16;
                    dThemeFontSizePTotal = 50;
                }
            }
            else
            {
                // Portrait tables exist for Default, Rpos, Kiosk, EightinchTab, TenInchTab and
                // CMPocket. TenInchTabT12, TenInchTabT10 and any other string match no branch and
                // change nothing.
                if (g1SetupCore.strUDeviceType == enumDMInfo.Default)
                {
                    dThemeFontSizeXXS = 9;
                    dThemeFontSizeXS = 13;
                    dThemeFontSizeS = 15;
                    dThemeFontSizeM = 18;
                    dThemeFontSizeL = 22;
                    dThemeHeightButton = 60;
                    dThemeSizeClose = 40;
                    dThemeSizeIconAVR = 30;
                    dThemeLoadingSize = 80;
                    dThemeSizeIconSetting = 100;
                    dThemeSizeIconHeaderBar = 30;
                    dAlertIconSize = 100;
                    dAlertFontSizeTitle = 25;
                    dAlertFontSizeMsg = 18;
                    dAlertFontSizeBut = 20;
                    dThemeFontSizePTotal = 50;
                    dThemeSizeIconMemberType = 130;
                    dThemeSizeIconMember = 100;
                }
                else if (g1SetupCore.strUDeviceType == enumDMInfo.Rpos)
                {
                    dThemeFontSizeXXS = 7;
                    dThemeFontSizeXS = 10;
                    dThemeFontSizeS = 14;
                    dThemeFontSizeM = 16;
                    dThemeFontSizeL = 20;
                    dThemeHeightButton = 60;
                    dThemeSizeClose = 40;
                    dThemeSizeIconAVR = 35;
                    dThemeLoadingSize = 100;
                    dThemeSizeIconSetting = 60;
                    dThemeSizeIconSetting = 70;
                    dThemeSizeIconHeaderBar = 30;
                    dAlertIconSize = 100;
                    dAlertFontSizeTitle = 20;
                    dAlertFontSizeMsg = 16;
                    dAlertFontSizeBut = 16;
                    dThemeFontSizePTotal = 50;
                    dThemeSizeIconMember = 100;
                }
                else if (g1SetupCore.strUDeviceType == enumDMInfo.Kiosk)
                {
                    dThemeFontSizeXXS = 9;
                    dThemeFontSizeXS = 12;
                    dThemeFontSizeS = 17;
                    dThemeFontSizeM = 20;
                    dThemeFontSizeL = 25;
                    dThemeHeightButton = 60;
                    dThemeSizeClose = 40;
                    dThemeSizeIconAVR = 35;
                    dThemeLoadingSize = 80;
                    dThemeSizeIconSetting = 70;
                    dThemeSizeIconHeaderBar = 30;
                    dAlertIconSize = 80;
                    dAlertFontSizeTitle = 22;
                    dAlertFontSizeMsg = 16;
                    dAlertFontSizeBut = 16;
                    dThemeFontSizePTotal = 50;
                    dThemeSizeIconMember = 100;
                }
                else if (g1SetupCore.strUDeviceType == enumDMInfo.EightinchTab)
                {
                    // dThemeLoadingSize is not assigned in this branch, so it keeps whatever value
                    // it held before the call.
                    dThemeFontSizeXXS = 11;
                    dThemeFontSizeXS = 14;
                    dThemeFontSizeS = 18;
                    dThemeFontSizeM = 21;
                    dThemeFontSizeL = 24;
                    dThemeHeightButton = 60;
                    dThemeSizeClose = 40;
                    dThemeSizeIconAVR = 80;
                    dThemeSizeIconSetting = 70;
                    dThemeSizeIconHeaderBar = 30;
                    dAlertIconSize = 80;
                    dAlertFontSizeTitle = 22;
                    dAlertFontSizeMsg = 16;
                    dAlertFontSizeBut = 16;
                    dThemeFontSizePTotal = 50;
                    dThemeSizeIconMember = 100;
                }
                else if (g1SetupCore.strUDeviceType == enumDMInfo.TenInchTab)
                {
                    // This branch and the CMPocket branch set the full set of page, payment,
                    // product and cart sizes. The shorter branches leave those fields at zero or
                    // at values from an earlier call with another type.
                    dThemeFontSizeXXS = 11;
                    dThemeFontSizeXS = 14;
                    dThemeFontSizeS = 17;
                    dThemeFontSizeM = 20;
                    dThemeFontSizeL = 25;
                    dThemeFontSizeButton = 25;
                    dThemeHeightButton = 90;
                    dThemeSizeClose = 30;
                    dThemeSizeIconAVR = 35;
                    dThemeLoadingSize = 60;
                    dThemeSizeIconSetting = 70;
                    dThemeSizeIconEmpty = 120;
                    dThemeSizeIconHeaderBar = 30;
                    // The four Thickness arguments are left, top, right and bottom, in that order.
                    tMercVerify = new Thickness(70, 20, 70, 70);
                    dThemeMPFontSizeTokenVar = 30;
                    dThemeMPFontSizeTokenVal = 90;
                    dThemeMPFontSizeQtyCtrl = 65;
                    tMarginDevSetting = new Thickness(60, 20, 60, 0);
                    dAlertIconSize = 100;
                    dAlertFontSizeTitle = 25;
                    dAlertFontSizeMsg = 18;
                    dAlertFontSizeBut = 16;
                    dThemeFontSizePTotal = 60;
                    // A single-argument Thickness applies the same value, here 100, to all four
                    // sides.
                    tMarginPage = new Thickness(100);
                    dThemeSizeIconMemberType = 150;
                    dThemeSizeIconMember = 200;
                    dThemeMIHeightImg = 160;
                    dThemeMIWidthImg = 130;
                    dThemeMIFontSizeName = 25;
                    dThemeMIFontSize = 20;
                    dThemeSizeIconPayMethod = 80;
                    dThemeSizeImgQR = 250;
                    dThemeSizeIconStatus = 120;
                    dPayStatusIconSize = 80;
                    dPayStatusTitleFontSize = 22;
                    dPayStatusDescFontSize = 18;
                    dThemeSizeIconShipErr = 80;
                    dThemeFontSizeShipErrTitle = 22;
                    dThemeFontSizeShipErrMsg = 18;
                    dThemeFontSizeShipErrButton = 60;
                    tMarginShipErr = new Thickness(30, 20, 30, 0);
                    dQrWhatsappQRSize = 120;
                    dProdInfoImgWidth = 200;
                    dProdInfoImgHeight = 200;
                    dProdInfoFontSizeName = 20;
                    dProdInfoFontSizeInfo = 16;
                    dProdInfoFontSizeQty = 25;
                    dCIPhotoHeight = 110;
                    dCTotalFontSize = 22;
                    dCPUnitFontSize = 22;
                    dCPInfoFontSize = 30;
                    dCRemarkFSize = 20;
                    dCRemarkIconSize = 25;
                    dCColSpacing = 5;
                    dCIconSize = 35;
                    dCIErrconSize = 25;
                    tCInfoMargin = new Thickness(10, 10, 0, 10);
                    tCQtyMargin = new Thickness(10, 0, 10, 0);
                    tCFrame = new Thickness(5, 5, 5, -5);
                    dThemeSizeIconAppUpdate = 45;
                }
                else if (g1SetupCore.strUDeviceType == enumDMInfo.CMPocket)
                {
                    dThemeFontSizeXXS = 8;
                    dThemeFontSizeXS = 11;
                    dThemeFontSizeS = 14;
                    dThemeFontSizeM = 17;
                    dThemeFontSizeL = 20;
                    dThemeFontSizeButton = 23;
                    dThemeHeightButton = 60;
                    dThemeSizeClose = 25;
                    dThemeSizeIconAVR = 30;
                    dThemeLoadingSize = 45;
                    dThemeSizeIconSetting = 45;
                    dThemeSizeIconEmpty = 80;
                    dThemeSizeIconHeaderBar = 25;
                    tMercVerify = new Thickness(30, 20, 30, 30);
                    dThemeMPFontSizeTokenVar = 15;
                    dThemeMPFontSizeTokenVal = 70;
                    dThemeMPFontSizeAmtVar = 15;
                    dThemeMPFontSizeAmtVal = 60;
                    dThemeMPFontSizeQtyCtrl = 45;
                    tMarginDevSetting = new Thickness(10, 20, 10, 0);
                    dAlertIconSize = 60;
                    dAlertFontSizeTitle = 20;
                    dAlertFontSizeMsg = 15;
                    dAlertFontSizeBut = 13;
                    dThemeFontSizePTotal = 45;
                    tMarginPage = new Thickness(25);
                    dThemeSizeIconMemberType = 100;
                    dThemeSizeIconMember = 150;
                    dThemeMIHeightImg = 100;
                    dThemeMIWidthImg = 70;
                    dThemeMIFontSizeName = 16;
                    dThemeMIFontSize = 14;
                    dThemeSizeIconPayMethod = 55;
                    dThemeSizeImgQR = 150;
                    dThemeSizeIconStatus = 100;
                    dPayStatusIconSize = 80;
                    dPayStatusTitleFontSize = 18;
                    dPayStatusDescFontSize = 17;
                    dThemeSizeIconShipErr = 80;
                    dThemeFontSizeShipErrTitle = 18;
                    dThemeFontSizeShipErrMsg = 15;
                    dThemeFontSizeShipErrButton = 50;
                    tMarginShipErr = new Thickness(30, 10, 30, 0);
                    dQrWhatsappQRSize = 120;
                    dProdInfoImgWidth = 90;
                    dProdInfoImgHeight = 120;
                    dProdInfoFontSizeName = 20;
                    dProdInfoFontSizeInfo = 16;
                    dProdInfoFontSizeQty = 25;
                    dCIPhotoHeight = 60;
                    dCTotalFontSize = 18;
                    dCPUnitFontSize = 18;
                    dCPInfoFontSize = 20;
                    dCRemarkFSize = 15;
                    dCRemarkIconSize = 20;
                    dCColSpacing = 5;
                    dCIconSize = 35;
                    dCIErrconSize = 20;
                    tCInfoMargin = new Thickness(5, 10, 0, 5);
                    tCQtyMargin = new Thickness(5, 0, 5, 0);
                    tCFrame = new Thickness(5, 5, 5, -5);
                    dThemeSizeIconAppUpdate = 35;
                }
            }
        }

        /// <summary>
        /// Checks the StorageRead permission and prompts only when it isn't already granted. The
        /// returned status is the prompt result, so Denied or Restricted can come back. Essentials
        /// expects RequestAsync to run on the main thread, so await these helpers from UI code.
        /// </summary>
        public static async Task<PermissionStatus> trCheckPermissionStorageRead()
        {
            PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
            if (status != PermissionStatus.Granted)
            {
                status = await Permissions.RequestAsync<Permissions.StorageRead>();
            }
            return status;
        }

        /// <summary>
        /// Same check-then-request sequence as the read helper, for StorageWrite.
        /// </summary>
        public static async Task<PermissionStatus> trCheckPermissionStorageWrite()
        {
            PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
            if (status != PermissionStatus.Granted)
            {
                status = await Permissions.RequestAsync<Permissions.StorageWrite>();
            }
            return status;
        }

        /// <summary>
        /// Unlike the other permission helpers, this one reads the status again after the prompt.
        /// The returned value is whatever CheckStatusAsync reports once the request completes.
        /// </summary>
        public static async Task<PermissionStatus> trCheckPermissionPhone()
        {
            PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.Phone>();
            if (status != PermissionStatus.Granted)
            {
                status = await Permissions.RequestAsync<Permissions.Phone>();
                status= await Permissions.CheckStatusAsync<Permissions.Phone>();
            }
            return status;
        }

        /// <summary>
        /// Same check-then-request sequence, for the camera permission.
        /// </summary>
        public static async Task<PermissionStatus> trCheckPermissionCamera()
        {
            PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.Camera>();
            if (status != PermissionStatus.Granted)
            {
                status = await Permissions.RequestAsync<Permissions.Camera>();
            }
            return status;
        }

        /// <summary>
        /// Requests only the when-in-use location permission, never background access.
        /// </summary>
        public static async Task<PermissionStatus> trCheckPermissionLocation()
        {
            PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
            if (status != PermissionStatus.Granted)
            {
                status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
            }
            return status;
        }



        /// <summary>
        /// Inserts keypad text at the Entry's cursor. For an empty or null Text, the input is
        /// appended and the cursor moved to the end. Otherwise it is inserted at CursorPosition and
        /// the cursor placed one step past the old position. Example: Text "12", cursor 1, input
        /// "5" gives "152" with the cursor at 2.
        /// </summary>
        public static void trTrayNumberCtrl(Entry entry, string strInput)
        {
            int cursorPosition = 0;

            if (string.IsNullOrEmpty(entry.Text))
            {
                // When Text is null, null + strInput yields just strInput in C#, so no null check
                // is needed before appending.
                entry.Text = entry.Text + strInput;
                entry.CursorPosition = entry.Text.Length;
                return;
            }

            // The position is saved before Text is replaced, so the restore below uses the point
            // where the input was inserted, whatever the Text change does to CursorPosition.
            cursorPosition = entry.CursorPosition;
            entry.Text = entry.Text.Insert(entry.CursorPosition, strInput);
            DependencyService.Get<IKeyboard>().trHideCtrl();

            entry.SelectionLength = entry.Text.Length;
            DependencyService.Get<IKeyboard>().trHideCtrl();
            entry.CursorPosition = cursorPosition + 1;
        }

        /// <summary>
        /// Deletes one character for the keypad. The cursor is first forced to the end, so the else
        /// branch below is reached only if Focus or a platform handler moves the cursor back.
        /// A null Text counts as empty.
        /// </summary>
        public static void trDelNumberCtrl(Entry entry)
        {
            int cursorPosition = 0;

            entry.CursorPosition = (entry.Text ?? string.Empty).Length;
            entry.Focus();
            if (!string.IsNullOrEmpty(entry.Text) && entry.CursorPosition > 0)
            {
                if (entry.CursorPosition == entry.Text.Length)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        DependencyService.Get<IKeyboard>().trHideCtrl();
                    });
                    // Remove with a single index drops everything from that index on, which at the
                    // end of the text is just the last character. Example: "123" with the cursor
                    // at 3 becomes "12" with the cursor at 2.
                    entry.Text = entry.Text.Remove(entry.CursorPosition - 1);
                    entry.CursorPosition = entry.Text.Length;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        DependencyService.Get<IKeyboard>().trHideCtrl();
                    });
                }
                else
                {
                    cursorPosition = entry.CursorPosition;
                    // Removes the one character to the left of the cursor. Example: "123" with the
                    // cursor at 2 becomes "13", and the cursor is set back to 1 so it still
                    // follows the same preceding characters.
                    entry.Text = entry.Text.Remove(entry.CursorPosition - 1, 1);
                    entry.SelectionLength = entry.Text.Length;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        DependencyService.Get<IKeyboard>().trHideCtrl();
                    });
                    entry.Focus();
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        DependencyService.Get<IKeyboard>().trHideCtrl();
                    });
                    entry.CursorPosition = cursorPosition - 1;
                }                
            }
        }


        /// <summary>
        /// Lower-cases first and then title-cases with the current culture, because ToTitleCase
        /// leaves all-uppercase words unchanged. Example: "hELLO wORLD" becomes "Hello World".
        /// </summary>
        public static string trFirstCharToUpperCtrl(string strInput)
        {
            string strResponse = string.Empty;

            strResponse = strInput.ToString().ToLower();
            strResponse = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(strResponse); 
            return strResponse;
        }


        /// <summary>
        /// Unwraps JSON nested one level deep. The input is parsed into a table, then the string in
        /// column strTarget of the first row is parsed again, and that inner table is returned
        /// through dtReturn. Results are status strings starting with "Done:" or "Error:", and
        /// dtReturn stays a new empty table on every error path. Example: an inner array of three
        /// objects gives "Done: Found 3 item!" and three rows.
        /// </summary>
        public static string trPutJsonIntoDataTableByL2(string strInput, string strTarget, out DataTable dtReturn)
        {
            string strResponse = string.Empty;

            DataTable dtTemp = new DataTable();
            dtReturn = new DataTable();

            // This is a plain substring test on the raw text, so any input containing "json"
            // anywhere goes on to the parser.
            if (strInput.Contains("json"))
            {
                strResponse = vellaNix.trPutJsonIntoDataTable(strInput, out dtTemp);
                if(dtTemp.Rows.Count > 0)
                {
                    // The target name is looked for in the raw input text, not among the parsed
                    // table's columns.
                    if(strInput.Contains(strTarget ?? string.Empty))
                    {
                        strResponse = dtTemp.Rows[0][strTarget ?? string.Empty].ToString();
                        dtTemp.Clear();
                        strResponse = vellaNix.trPutJsonIntoDataTable(strResponse, out dtTemp);
                        // Success of the inner parse is judged by the helper's "Done" prefix; only
                        // after that does dtReturn receive the inner table.
                        if(strResponse.StartsWith("Done"))
                        {
                            dtReturn = dtTemp;
                            strResponse = "Done: Found " + dtTemp.Rows.Count.ToString() + " item!";
                        }
                        else
                        {
                            strResponse = "Error: Failed to get " + strTarget + " from JSON!";
                        }
                    }
                    else
                    {
                        strResponse = "Error: No data for " + strTarget + " dataTable !";
                    }
                }
                else
                {
                    strResponse = "Error: No data in return table";
                }
            }
            else
            {
                strResponse = "Error: Invalid data obtained from server !";
            }

            return strResponse;
        }


        /// <summary>
        /// Sends a GET request and maps the status: OK gives true, NotFound gives false, and any
        /// other status also gives false because isValid starts out false.
        /// </summary>
        public static async Task<bool> isValidUrl(string strUrl)

        {
            bool isValid = false;
            HttpStatusCode statusCode;

            using (HttpClient client = new HttpClient())
            using (HttpResponseMessage response = await client.GetAsync(strUrl))
            {
                // Only the status code is kept, so disposing the response and client right after
                // this point loses nothing the checks below need.
                statusCode = response.StatusCode;
            }
            if (statusCode == HttpStatusCode.NotFound)
            {
                isValid = false;
            }
            else if (statusCode == HttpStatusCode.OK)
            {
                isValid = true;
            }

            return isValid;
        }


        /// <summary>
        /// Checks the shape before parsing: after trimming, the text must start and end with
        /// matching braces or brackets. Bare values such as 42 or a quoted string are therefore
        /// rejected without calling JToken.Parse. Example: " {"a":1} " gives true, while {"a":}
        /// passes the shape check, fails parsing and gives false.
        /// </summary>
        public static bool isValidJson(string strInput)
        {
            if (string.IsNullOrWhiteSpace(strInput)) 
            { 
                return false; 
            }

            strInput = strInput.Trim();

            if ((strInput.StartsWith("{") && strInput.EndsWith("}")) || (strInput.StartsWith("[") && strInput.EndsWith("]")))
            {
                try
                {
                    // The parsed token is discarded; only whether parsing threw an exception
                    // matters.
                    var obj = JToken.Parse(strInput);
                    return true;
                }
                catch (JsonReaderException jex)
                {
                    Console.WriteLine(jex.Message);
                    return false;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                    return false;
                }
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Parses with NumberStyles.Any and the invariant culture, so thousands separators,
        /// parentheses for negatives and exponents are accepted: "1,234.5", "(12)" and "1e3" all
        /// count as numeric. Convert.ToString turns null into an empty string, which gives false.
        /// </summary>
        public static bool IsNumeric(object Expression)
        {
            double result;

            return double.TryParse(Convert.ToString(Expression), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out result);
        }

        /// <summary>
        /// Returns the HTTP status as a number, such as 200 or 404, and 0 when the request fails
        /// with HttpRequestException. This lets callers tell a failed connection apart from any
        /// real status code.
        /// </summary>
        public static async Task<int> trCheckUrl(string url)
        {
            using (var client = new HttpClient())
            {
                try
                {
                    var res = await client.GetAsync(url);
                    return (int)res.StatusCode;
                }
                catch (HttpRequestException)
                {
                    return 0;
                }
            }
        }


        /// <summary>
        /// Reads the persisted machine-type record. A non-empty stored value is copied into
        /// g1SetupCore.strUDeviceType before returning true, so the call both tests and applies the
        /// record. A missing or empty record returns false and changes nothing.
        /// </summary>
        public static bool isMacTypeRecord()
        {
            string strOut = string.Empty;
            string[] strRecord;
            strRecord = new string[0];

            if (Application.Current.Properties.ContainsKey("mTypeRecordInfo"))
            {
                Object strVal = new Object();
                Application.Current.Properties.TryGetValue("mTypeRecordInfo", out strVal);
                strOut = strVal.ToString();
                if (strOut.Length > 0)
                {
                    g1SetupCore.strUDeviceType = strOut;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Replaces the stored machine-type record with strConnType, saves the properties, then
        /// reads the value back to confirm. Any exception, including one raised while saving,
        /// becomes an "Error: Unknown..." string instead of propagating.
        /// </summary>
        public static async Task<string> trMacTypeRecordUpdate(string strConnType)
        {
            string strInfo = string.Empty;
            string strResponse = string.Empty;

            try
            {
                // Properties is a dictionary and Add throws on an existing key, so an old record
                // has to be removed before the new one is added.
                if (Application.Current.Properties.ContainsKey("mTypeRecordInfo"))
                {
                    Application.Current.Properties.Remove("mTypeRecordInfo");
                }

                strInfo = strConnType;

                Application.Current.Properties.Add("mTypeRecordInfo", strInfo);
                // SavePropertiesAsync writes the in-memory Properties to storage. The read-back
                // that follows checks the in-memory dictionary.
                await Application.Current.SavePropertiesAsync();

                if (Application.Current.Properties.ContainsKey("mTypeRecordInfo"))
                {
                    Object strVal = new Object();
                    Application.Current.Properties.TryGetValue("mTypeRecordInfo", out strVal);
                    if (strInfo == strVal.ToString())
                    {
                        strResponse = "OK: Machine type record updated!";
                    }
                    else
                    {
                        strResponse = "Error: Failed to update machine type record";
                    }
                }
                else
                {
                    strResponse = "Error: Failed to update machine type record";
                }

            }
            catch (Exception)
            {
                strResponse = "Error: Unknown error to update machine type record";
            }

            return strResponse;
        }


        /// <summary>
        /// Writes only when needed. An equal stored value returns "OK: Same machine type record!"
        /// without saving; a different or missing one goes through trMacTypeRecordUpdate and
        /// returns its message. Example: stored "kiosk" and argument "cm30" lead to an update and,
        /// on success, "OK: Machine type record updated!".
        /// </summary>
        public static async Task<string> trMacRecordCompare(string strConnType)
        {
            string strOut = string.Empty;
            string strResponse = string.Empty;

            strOut = strConnType;
            if (Application.Current.Properties.ContainsKey("mTypeRecordInfo"))
            {
                Object strVal = new Object();
                Application.Current.Properties.TryGetValue("mTypeRecordInfo", out strVal);
                if (strOut == strVal.ToString())
                {
                    strResponse = "OK: Same machine type record!";
                }
                else
                {
                    strResponse = await trMacTypeRecordUpdate(strConnType);
                }
            }
            else
            {
                strResponse = await trMacTypeRecordUpdate(strConnType);
            }

            return strResponse;
        }


        /// <summary>
        /// Removes the record from the in-memory Properties and then confirms the key is gone. No
        /// SavePropertiesAsync call is made here, unlike on the update path.
        /// </summary>
        public static string trMacTypeRecordRemove()
        {
            string strOut = string.Empty;
            string strResponse = string.Empty;

            try
            {
                
                if (Application.Current.Properties.ContainsKey("mTypeRecordInfo"))
                {
                    Application.Current.Properties.Remove("mTypeRecordInfo");
                }

                if (Application.Current.Properties.ContainsKey("mTypeRecordInfo"))
                {
                    strResponse = "Error: Failed to remove machine type record!";
                }
                else
                {
                    strResponse = "OK: Machine type record removed!";
                }
            }
            catch (Exception)
            {
                strResponse = "Error: Unknown error to remove machine type record";
            }

            return strResponse;
        }


        /// <summary>
        /// This follows the same pattern as isMacTypeRecord but reads "themeInfo", and it writes
        /// the stored value into strThemeColor.
        /// </summary>
        public static bool isThemeRecord()
        {
            string strOut = string.Empty;
            string[] strRecord;
            strRecord = new string[0];

            if (Application.Current.Properties.ContainsKey("themeInfo"))
            {
                Object strVal = new Object();
                Application.Current.Properties.TryGetValue("themeInfo", out strVal);
                strOut = strVal.ToString();
                if (strOut.Length > 0)
                {
                    // When no record exists, this line is not reached and strThemeColor keeps its
                    // "#000000" default or any later assignment.
                    g1AppCore.strThemeColor = strOut;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The parameter hides the static property of the same name. The argument is therefore
        /// stored without changing g1AppCore.strThemeColor; isThemeRecord is what copies the stored
        /// value back into the property.
        /// </summary>
        public static async Task<string> trThemeRecordUpdate(string strThemeColor)
        {
            string strInfo = string.Empty;
            string strResponse = string.Empty;

            try
            {
                // Removal comes first for the same reason as in the machine-type update: Add
                // throws if the key already exists.
                if (Application.Current.Properties.ContainsKey("themeInfo"))
                {
                    Application.Current.Properties.Remove("themeInfo");
                }

                strInfo = strThemeColor;

                Application.Current.Properties.Add("themeInfo", strInfo);
                await Application.Current.SavePropertiesAsync();

                if (Application.Current.Properties.ContainsKey("themeInfo"))
                {
                    Object strVal = new Object();
                    Application.Current.Properties.TryGetValue("themeInfo", out strVal);
                    // Confirms the in-memory value after saving. A mismatch or a missing key both
                    // give the same "Failed to update" error.
                    if (strInfo == strVal.ToString())
                    {
                        strResponse = "OK: Theme record updated!";
                    }
                    else
                    {
                        strResponse = "Error: Failed to update theme record";
                    }
                }
                else
                {
                    strResponse = "Error: Failed to update theme record";
                }

            }
            catch (Exception)
            {
                strResponse = "Error: Unknown error to update theme record";
            }

            return strResponse;
        }


        /// <summary>
        /// Despite its name, strConnType holds the theme colour here. An equal stored value returns
        /// "OK: Same theme record!" without writing, and anything else is passed to
        /// trThemeRecordUpdate.
        /// </summary>
        public static async Task<string> trThemeRecordCompare(string strConnType)
        {
            string strOut = string.Empty;
            string strResponse = string.Empty;

            strOut = strConnType;
            if (Application.Current.Properties.ContainsKey("themeInfo"))
            {
                Object strVal = new Object();
                Application.Current.Properties.TryGetValue("themeInfo", out strVal);
                if (strOut == strVal.ToString())
                {
                    strResponse = "OK: Same theme record!";
                }
                else
                {
                    strResponse = await trThemeRecordUpdate(strConnType);
                }
            }
            else
            {
                strResponse = await trThemeRecordUpdate(strConnType);
            }

            return strResponse;
        }


        /// <summary>
        /// Mirrors trMacTypeRecordRemove for "themeInfo". The in-memory key is removed and its
        /// absence checked, and no save call follows.
        /// </summary>
        public static string trThemeRecordRemove()
        {
            string strOut = string.Empty;
            string strResponse = string.Empty;

            try
            {

                if (Application.Current.Properties.ContainsKey("themeInfo"))
                {
                    Application.Current.Properties.Remove("themeInfo");
                }

                if (Application.Current.Properties.ContainsKey("themeInfo"))
                {
                    strResponse = "Error: Failed to remove theme record!";
                }
                else
                {
                    strResponse = "OK: Theme record removed!";
                }
            }
            catch (Exception)
            {
                strResponse = "Error: Unknown error to remove theme record";
            }

            return strResponse;
        }


    }


    /// <summary>
    /// This is an enum despite the str prefix, so its members are integer values, not strings.
    /// </summary>
    public enum strImgStatus
    {
        Ok,
        Err,
        None
    }

    /// <summary>
    /// These are constant strings rather than an enum, so they compare directly with the string
    /// g1SetupCore.strUDeviceType and can be stored as the machine-type record. TenInchTabT12 and
    /// TenInchTabT10 have no table in trCheckDeviceType.
    /// </summary>
    public class enumDMInfo
    {
        public const string Default = "default";
        public const string Kiosk = "kiosk";
        public const string CMPocket = "cm30";
        public const string Rpos = "m3";
        public const string EightinchTab = "8inch";
        public const string TenInchTab = "10inch";
        public const string TenInchTabT12 = "10inchT12";
        public const string TenInchTabT10 = "10inchT10";

    }

    /// <summary>
    /// Lower-case string constants; comparing with == against them is case-sensitive, so "Refund"
    /// would not match refund.
    /// </summary>
    public class enumBillAmendmentType
    {
        public const string None = "none";
        public const string payment = "payment";
        public const string refund = "refund";

    }

}
