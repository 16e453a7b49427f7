namespace Personaleinsatzplaner
{
  using Newtonsoft.Json;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Net;

  /// <summary>
  /// Import von Advarics.
  /// </summary>
  /// <seealso cref="Personaleinsatzplaner.Aktionen.ImportAction" />
  public class Advarics : ImportUmsatzAction
  {
    /// <summary>
    /// Präfix des Filter-Parameters in der API URL.
    /// </summary>
    public const string filterPraefix = "$filter=";

    /// <summary>
    /// Gets eine eindeutige Beschreibung der Importquelle.
    /// </summary>
    public override string ImportPath => "Api Url=" + ApiUrl;

    /// <summary>
    /// Gets die aktuelle Autentifizierung für den Zugriff auf die Daten von Advarics.
    /// </summary>
    /// <value>The authentication.</value>
    public string Authentication { get; }

    /// <summary>
    /// Advarics API URL
    /// </summary>
    public string ApiUrl { get; }

    /// <summary>
    /// Gets or sets der Zeitlinke Start des Imports.
    /// </summary>
    /// <value>Zeitpunkt, von dem der Import durchgeführt werden soll.</value>
    public DateTime StartTime { get; set; }

    /// <summary>
    /// Gets or sets der Zeitlinke Stop des Imports.
    /// </summary>
    /// <value>Zeitpunkt, bis zu dem der Import durchgeführt werden soll.</value>
    public DateTime StopTime { get; set; }


    /// <summary>
    /// Ordnet den Cashpointnumber, welche von Advarics als die Abteilung verwendet wird, in Ellemex auf Abteilungstyp.
    /// Die Sinnhaftigkeit ist abhängig von der verwendeten Schnittstelle bzw des Mandanten.
    /// Bei manchen Mandanten wird dieser Wert auf den Abteilungstyp gelegt, da eine Abteilung eine Kasse ist und wenn in den Import steht: Es ist nie eine Kasse offen, nimmt Ellemex immer den Abteilungstyp besonders.
    /// </summary>
    public bool MappeCashPointNoAufAbteilungstyp { get; }

		/// <summary>
		/// Initialisiert eine neue Instanz der <see cref="Advarics" /> Klasse.
		/// </summary>
		/// <param name="pApiUrl">The API URL to access data.</param>
		/// <param name="pAuthentication">Die Autentifizierung für den Zugriff auf die Daten von Advarics.</param>
		/// <param name="pDatasource">Für die Daten
		/// benutze Datenquelle</param>
		/// <param name="pDeleteOld">if set to <c>true</c> wenn die Daten einfach hinzugefügt werden sollen</param>
		/// <param name="pStart">Der Anfang des Imports.</param>
		/// <param name="pStop">Ende des Imports.</param>
		/// <param name="mappeCashPointNoAufAbteilungstyp">Ordnet den Cashpointnumber, welche von Advarics als die Abteilung verwendet wird, in Ellemex auf Abteilungstyp.
		/// Die Sinnhaftigkeit ist abhängig von der verwendeten Schnittstelle bzw des Mandanten.
		/// Bei manchen Mandanten wird dieser Wert auf den Abteilungstyp gelegt, da eine Abteilung eine Kasse ist und wenn in den Import steht: Es ist nie eine Kasse offen, nimmt Ellemex immer den Abteilungstyp besonders.</param>
		/// <exception cref="ArgumentException">Start darf nicht größer als Stop sein.</exception>
		public Advarics(string pApiUrl, string pAuthentication, DatenZentrum pDatasource, bool pDeleteOld, DateTime pStart, DateTime pStop, bool mappeCashPointNoAufAbteilungstyp) : base(pDatasource, pDeleteOld, false)
    {
      // Dates are compared before being cut to days, so equal days with a later start time are
      // still rejected.
      if (pStart > pStop)
      {
        throw new ArgumentException("Start darf nicht größer als Stop sein");
      }

      Authentication = pAuthentication;
      ApiUrl = pApiUrl;
      // Both ends are truncated to whole days; the request later makes the stop day inclusive.
      StartTime = pStart.Date;
      StopTime = pStop.Date;
      MappeCashPointNoAufAbteilungstyp = mappeCashPointNoAufAbteilungstyp;
    }

    /// <summary>
    /// Gets eine Beschreibung, welche anzeigt, was von der Aktion gemacht wird.
    /// </summary>
    /// <value>Beschreibung der Aufgabe.</value>
    public override string Bezeichnung => "Umsatz-Import Advarics";

    public override List<SimpleLine> GetSimpleLines()
    {
      ImportReport.Add(new ActionReportChangedEventArgs(0, "Verbindung zu Advarics wird hergestellt", LogType.Status));

      List<AdvaricsSales> data = GetAdvaricsSales(StartTime, StopTime, ApiUrl, Authentication, ImportReport);
      ImportReport.Add(new ActionReportChangedEventArgs(0, $"Es wurden {data.Count} Datensätze von der Warenwirtschaft zurückgegeben", LogType.Status));

      int[] empIDs = DataSource.Mitarbeiter.Values.Select(x => x.ID).ToArray();
      // Sales whose seller number is no Ellemex employee id are only warned about; they remain in the
      // data passed on.
      IEnumerable<AdvaricsSales> dataReject = data.Where(x => !empIDs.Contains(x.SellerNo));
      // Any rejected line adds a warning, which in the uploaded imports is enough to keep their
      // staging data.
      if (dataReject.Count() > 0)
      {
        ImportReport.Add(new ActionReportChangedEventArgs(0, "Folgende Daten konnten keiner Mitarbeiter-ID in Ellemex zugewiesen werden:\n  " + string.Join("\n  ", dataReject.Select(x => x.ToString()).ToArray()), LogType.Warning));
      }

      ImportReport.Add(new ActionReportChangedEventArgs(0, "Daten gruppieren nach: Datum, Filiale, Mitarbeiter", LogType.Status));
      ImportReport.Add(new ActionReportChangedEventArgs(0, "Daten werden konvertiert", LogType.Status));
      List<SimpleLine> erg = ConvertToSimpleLine(data, MappeCashPointNoAufAbteilungstyp, true);
      ImportReport.Add(new ActionReportChangedEventArgs(0, $"{erg.Count()} Datensätze nach Gruppierung.", LogType.Status));
      return erg;
    }

    /// <summary>
    /// With the flag set, lines are summed per day; otherwise per exact timestamp, and only Minute
    /// is later cut to the half hour.
    /// </summary>
    public static List<SimpleLine> ConvertToSimpleLine(List<AdvaricsSales> data, bool MappeCashPointNoAufAbteilungstyp, bool aufTagAbRunden_SonstAufHalbeStundeAbrunden)
    {
      return data
        .GroupBy(x => new
        {
          DateAndTime = aufTagAbRunden_SonstAufHalbeStundeAbrunden ? x.SalesDateTime.LocalDateTime.Date : x.SalesDateTime.LocalDateTime,
          x.StoreNo,
          x.SellerNo,
          Abteilungstyp = MappeCashPointNoAufAbteilungstyp ? x.CashPointNo : -1
        })
        .Select(x =>
        {
          SimpleLine si = new SimpleLine
          {
            Date = x.Key.DateAndTime.Date,
            AgencyId = x.Key.StoreNo,
            EmployeeId = x.Key.SellerNo,
            Stunde = aufTagAbRunden_SonstAufHalbeStundeAbrunden ? (int?)null : x.Key.DateAndTime.Hour,
            Minute = aufTagAbRunden_SonstAufHalbeStundeAbrunden ? (int?)null : x.Key.DateAndTime.Minute >= 30 ? 30 : 0,
            DepartmentId = -1,
            DepartmentTypeId = x.Key.Abteilungstyp,
            NewCustomersCount = 0
          };
          si.Sales = x.Sum(y => y.SP);
          // Receipts are counted once each per group, however many items a receipt has.
          si.ReceiptCount = x.Select(y => y.ReceiptNo).Distinct().Count();
          // Quantity is negated, so the source is taken to report sold items as negative numbers;
          // e.g. -3 gives 3. Fractions are truncated by the cast.
          si.ItemCount = (int)x.Sum(y => y.Quantity * -1);
          return si;
        })
        .ToList();
    }

    /// <summary>
    /// Sent to the API as a datetimeoffset with two fraction digits and the local UTC offset, e.g.
    /// 2021-03-01T00:00:00.00+01:00.
    /// </summary>
    static string dateFormat = "yyyy-MM-ddTHH:mm:ss.ffzzz";

    private static string GetWebResponseString(string path, string token)
    {
      WebClient wc = new WebClient();
      // Basic authentication: the token is sent as given and must already be Base64 encoded.
      wc.Headers[HttpRequestHeader.Authorization] = "Basic " + token;
      return wc.DownloadString(path);
    }

    private static AdvaricsResponse GetAdvaricsSingle(string path, string token)
    {
      string r = GetWebResponseString(path, token);
      System.Console.WriteLine(path);
      return JsonConvert.DeserializeObject<AdvaricsResponse>(r);
    }


    /// <summary>
    /// Liest alle Daten von Advarics aus und gibt diese zurück.
    /// 
    /// Filtern: wir können nur Felder filtern, welche der "faktTransaction"-Tabelle anghören.
    /// beispiele: https://services.odata.org/V4/Northwind/Northwind.svc/Orders?$filter=OrderDate%20ge%20datetimeoffset'1990-01-01T00%3a00%3a00.0000000Z'%20AND%20OrderDate%20le%20datetimeoffset'1990-01-30T00%3a00%3a00.0000000Z'
    ///
    /// Wir können über $select=x,y die Spalten auswählen, welche wir wollen.
    /// 
    /// https://services.odata.org/V4/Northwind/Northwind.svc/ <- Beispiele
    /// </summary>
    /// <param name="pStart">Der Start.</param>
    /// <param name="pStop">The stop.</param>
    /// <param name="pApiUrl">Base API URL for accessing data.</param>
    /// <param name="auth">Die Authentifizierung.</param>
    /// <param name="importReport">Gibt alle eine Ansicht der Daten zurück</param>
    /// <returns>Alle Daten von Advarics</returns>
    public static List<AdvaricsSales> GetAdvaricsSales(DateTime pStart, DateTime pStop, string pApiUrl, string auth, ImportReport importReport)
    {
      string time = pStart.ToString(dateFormat);
      // The stop day is made inclusive by asking for everything before midnight after it.
      string timestop = pStop.AddDays(1).ToString(dateFormat);

      string filter = $"SalesDateTime ge {time} and SalesDateTime lt {timestop}";
      string select = "SalesDateTime,SellerNo,StoreNo,CashPointNo,ReceiptNo,Quantity,SP,SalesType";
      // If the base URL already has a $filter, the date range is appended with " and "; otherwise
      // a new $filter is started. The select list keeps the response to the fields AdvaricsSales
      // reads.
      string apiUrlCustomer = pApiUrl + (pApiUrl.Contains(filterPraefix) ? " and " : filterPraefix) + Uri.EscapeDataString(filter) + "&$select=" + Uri.EscapeDataString(select);
      List<AdvaricsSales> erg = new List<AdvaricsSales>();
      if (importReport != null)
      {
        importReport.Add(new ActionReportChangedEventArgs(0, "Daten auslesen von: " + apiUrlCustomer, LogType.Status));
      }

      AdvaricsResponse res = GetAdvaricsSingle(apiUrlCustomer, auth);
      // Follows the OData nextLink pages until one is empty or has no link. A response with a null
      // value list throws here.
      while (res != null && res.value.Count > 0)
      {
        erg.AddRange(res.value);
        if (!string.IsNullOrEmpty(res.nextlink))
        {
          res = GetAdvaricsSingle(res.nextlink, auth);
        }
        else
        {
          res = null;
        }
      }

      return erg;
    }

    public class AdvaricsSales
    {
      /// <summary>
      /// Gets or sets Datum des Umsatzes.
      /// </summary>
      public DateTimeOffset SalesDateTime { get; set; }

      /// <summary>
      /// Gets or sets Verkäufernummer, welche als SellerNo von der API übergeben wird.
      /// </summary>
      public int SellerNo { get; set; }

      /// <summary>
      /// Gets or sets Filialnummer, welche als StoreNo an die API übergeben wird.
      /// </summary>
      public int StoreNo { get; set; }

      /// <summary>
      /// Gets or sets Kassen ID.
      /// </summary>
      public int CashPointNo { get; set; }

      /// <summary>
      /// Gets or sets Bon ID.
      /// </summary>
      public int ReceiptNo { get; set; }

      /// <summary>
      /// Gets or sets Anzahl der Teile.
      /// </summary>
      public decimal Quantity { get; set; }

      /// <summary>
      /// Gets or sets Rückgabe = "R"; Verkauf = "V"
      /// </summary>
      public string SalesType { get; set; }

      /// <summary>
      /// Gets or sets Umsatz.
      /// </summary>
      public decimal SP { get; set; }

      public override string ToString()
      {
        return $"{this.SalesDateTime}/Fil {this.StoreNo}/Kasse {this.CashPointNo}/Ma {this.SellerNo}: {this.SalesType}: Bon {this.ReceiptNo}, Teile {this.Quantity} Umsatz {this.SP}";
      }
    }

    // https://stackoverflow.com/a/39148992
    public class AdvaricsResponse
    {
      /// <summary>
      /// OData metadata names start with "@" and contain dots, so they are mapped explicitly.
      /// </summary>
      [JsonProperty("@odata.context")]
      public string odatacontext { get; set; }

      [JsonProperty("@odata.nextLink")]
      public string nextlink { get; set; }

      public IList<AdvaricsSales> value { get; set; }
    }
  }
}
