using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using static System.Transactions.TransactionScopeOption;

namespace Personaleinsatzplaner
{
    /// <summary>
    /// Ein Behältnis in welchem alle Objekte eines Typ Gecached und über DB-AktionsLogik verändert werden.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class BOContainer<T> : IBOContainer
        where T : datenbankKlasse, new()
    {
        #region static
        public bool everythingChached=false;
        /// <summary>
        /// Gibt den nächstmöglichen Freien Integer in allen verwendeten Datenbankobjekten zurück
        /// </summary>
        /// <returns></returns>
        public int GetNextFreieIDInCache(int start,IEnumerable<int> except)
        {
            int nextID = start;
            while (CacheContainsKey(nextID) || except.Contains(nextID))
            {
                nextID++;
            }
            return nextID;
        }
        public int GetNextFreieIDInCache(int start = 1) => GetNextFreieIDInCache(start, Enumerable.Empty<int>());

        private T beispielElement = null;

        #endregion
        #region Eigenschaften
        /// <summary>
        /// Name der DB-Tabelle
        /// </summary>
        public string TableName
        {
            get { return this.BeispielElement.TabellenName; }
        }

        public string ContainerName => this.BeispielElement.GruppenName;

        public DatenZentrum Parent { get; }
        #endregion

        #region aufbau der Klasse und Konstruktor
        string sqlInsertStatement = string.Empty;
        string sqlUpdateStatement = string.Empty;
        string sqlDeleteStatement = string.Empty;



        public HashSet<DateTime> datesFullyCached = new HashSet<DateTime>();
        public Dictionary<int, BOMitarbeiter> employeesFullyChached = new Dictionary<int, BOMitarbeiter>();
        public Dictionary<BOMitarbeiter, HashSet<DateTime>> employeesChachedPerDate = new Dictionary<BOMitarbeiter, HashSet<DateTime>>();
        public List<String> sqlQueriesCached = new List<string>();

        /// <summary>
        /// Die gecachten Objekte
        /// Verwende CacheContainsKey um zu fragen ob Objekt vorhanden.
        /// </summary>
        Dictionary<int, T> daten = new Dictionary<int, T>();
        public BOContainer(DatenZentrum parent)
        {
            this.Parent = parent;
        }
        #endregion
        #region sql-statement templates
        /// <summary>
        /// SQL-Statement template im build-Pattern für den Datensatz-Status (geaendert =/= notSaved, möglich später zu erweitern)
        /// </summary>
        public string SqlInsertStatement
        {
            get
            {
                if (string.IsNullOrEmpty(sqlInsertStatement))
                {
                    getSqlInsertUpdateStatementTemplates();
                }
                return sqlInsertStatement;
            }
        }
        /// <summary>
        /// SQL-Statement template im build-Pattern für den Datensatz-Status (geaendert =/= notSaved, möglich später zu erweitern)
        /// </summary>
        public string SqlUpdateStatement
        {
            get
            {
                if (string.IsNullOrEmpty(sqlUpdateStatement))
                {
                    getSqlInsertUpdateStatementTemplates();
                }
                return sqlUpdateStatement;
            }
        }
        /// <summary>
        /// SQL-Statement template im build-Pattern für den Datensatz-Status (geaendert =/= notSaved, möglich später zu erweitern)
        /// </summary>
        public string SqlDeleteStatement
        {
            get
            {
                if (string.IsNullOrEmpty(sqlDeleteStatement))
                {
                    getSqlInsertUpdateStatementTemplates();
                }
                return sqlDeleteStatement;
            }
        }

        /// <summary>
        /// Wird bei neu anlgen/update in db aufgerufen (setzt: datum/zeit last touch auf jetzt und zeitpunkt erster mitarbeiter sicht auf null
        /// </summary>
        /// <param name="_upzudaten"></param>
        /// <param name="bearbeiter"></param>
        private static void UpdateZuletztBearbeitetFelder(T _upzudaten, BOMitarbeiter bearbeiter)
        {
            if (_upzudaten is Personaleinsatzplaner.Interface.IDatenfeldDatumZuletztBearbeitet idzb)
            {
                idzb.DatumZuletztBearbeitet = Tools.Time.Day.GetTimeStampRoundedToMillisecond();
            }
            if (_upzudaten is Personaleinsatzplaner.Interface.IDatenfeldZuletztBearbeitetVon idzv)
            {
                idzv.ZuletztBearbeitetVon = bearbeiter;
            }
            if (_upzudaten is Personaleinsatzplaner.Interface.IDatenfeldDatumZuerstVonMitarbeiterGesehen idzm)
            {
                idzm.DatumGesehenMitarbeiter = null;
            }
        }

        /// <summary>
        /// initialisiere SQL Befehlsmuster
        /// </summary>
        void getSqlInsertUpdateStatementTemplates()
        {
            using (DatenbankAustausch adapter = new DatenbankAustausch("Select TOP(0) * From " + TableName, this.Parent.SqlConnString))
            {
                sqlUpdateStatement = adapter.SqlCommandBuilder.GetUpdateCommand(true).CommandText;
                int index = SqlUpdateStatement.LastIndexOf("WHERE ");
                sqlUpdateStatement = SqlUpdateStatement.Substring(0, index);//entfernen der WHERE-Klausel
                sqlInsertStatement = adapter.SqlCommandBuilder.GetInsertCommand(true).CommandText;
                sqlDeleteStatement = adapter.SqlCommandBuilder.GetDeleteCommand(true).CommandText.Replace("@Original_", "@"); ;
            }
        }
        /// <summary>
        /// Generiert SQL (Übschreibt bei Bedarf die *.id Spalte in die id)
        /// </summary>
        /// <param name="_upzudaten">Objekt aus der Datenzentrale</param>
        public string getUpdateCommand(datenbankKlasse _upzudaten, int _ueberschreibZeile)
        {
            string insertion = Mapping.UpdateSqlCommand(this.SqlUpdateStatement, _upzudaten);
            string statmentWithObjId = String.Format("{0} WHERE ID = '{1}'", insertion, _ueberschreibZeile);
            if (_upzudaten.ID == _ueberschreibZeile)
            {
                statmentWithObjId = statmentWithObjId.Replace(String.Format("[ID] = '{0}',", _ueberschreibZeile), String.Empty);
            }
            return statmentWithObjId;
        }

        /// <summary>
        /// Generiert SQL-Befehle für jegliche Funktion
        /// </summary>
        /// <param name="_neu">Objekt aus der Datenzentrale</param>
        public string getInsertCommand(datenbankKlasse _neu)
        {
            string insertion = Mapping.UpdateSqlCommand(this.SqlInsertStatement, _neu);
            return insertion;
        }
        /// <summary>
        /// Generiert SQL-Befehle für jegliche Funktion
        /// </summary>
        /// <param name="_zuLoeschen">Objekt aus der Datenzentrale</param>
        public string getDeleteCommand(datenbankKlasse _zuLoeschen, bool _schnell)
        {
            if (_schnell)
                return $"delete from {TableName} where id = '{_zuLoeschen.ID}'";

            string insertion = Mapping.UpdateSqlCommand(this.SqlDeleteStatement, _zuLoeschen);
            return insertion;
        }

        #endregion

        public void AddToEmployeesCachedPerDate(Dictionary<BOMitarbeiter, IEnumerable<DateTime>> MitarbeitersDatums)
        {
            foreach(var kvp in MitarbeitersDatums)
            {
                if (!this.employeesChachedPerDate.ContainsKey(kvp.Key))
                {
                    this.employeesChachedPerDate.Add(kvp.Key, new HashSet<DateTime>(kvp.Value));
                }
                else
                {
                    this.employeesChachedPerDate[kvp.Key].AddRange(kvp.Value);
                }
            }
        }

        public void CacheAll(bool pForce)
        {
            this.get(new FilterByAll<T>(), pNoEvents: false, pPessimisticMode: pForce);
        }

        #region Liste als schon-gecached-zeitstemple hinterlegen / leeren
        /// <summary>
        /// Löscht den Cache
        /// </summary>
        public void Clear(bool pNoEvents)
        {
            this.everythingChached = false;
            this.sqlQueriesCached.Clear();
            this.datesFullyCached.Clear();
            this.employeesFullyChached.Clear();
            this.employeesChachedPerDate.Clear();
            List<datenbankKlasse> alle = this.Values.Cast<datenbankKlasse>().ToList();
            this.daten.Clear();
            if (!pNoEvents)
                Parent.RaiseEvent(alle, false, false);
        }

        /// <summary>
        /// Gibt die Liste der Objekte des Behälters in einer Liste sortiert als Liste zurück
        /// Such-Funktionen sollten direkt in der Behälter-Klasse implementiert werden
        /// </summary>
        /// <returns></returns>
        public List<T> ConvertToListeSorted()
        {
            List<T> retList = this.Values.ToList();
            retList.Sort();
            return retList;
        }
        #endregion
        #region get

        /// <summary>
        /// liefert das cached (bereits im RAM) objekt
        /// </summary>
        /// <param name="_ID">ID des gesuchten Objekts</param>
        /// <returns>null wenn nicht im Behälter vorhanden</returns>
        public T this[int _ID]
        {
            get
            {
                if (daten.TryGetValue(_ID, out T retObj))
                {
                    return retObj;
                }
                return null;
            }
        }
        /// <summary>
        /// Holt Daten aus der DB und cached sie wenn noch nicht im Cache - wenn im Cache bleibt der ram-Cache bestehen
        /// </summary>
        /// <param name="_ID">Primary Key des gesuchten objekt (zb österr. Sozialversicherungsnummer</param>
        /// <returns>tatsächliches objekt </returns>
        public datenbankKlasse getFromDB(int _ID, bool _silent)
        {
            try
            {
                datenbankKlasse retObj = this.get(new FilterByID<T>(_ID), _silent, pPessimisticMode: true).Values.FirstOrDefault<T>();
                return retObj;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Frage nach ob schon im Cache Vorhanden (Ohne Datenbankkommunikation)
        /// </summary>
        /// <param name="_ID">Primary Key des gesuchten objekt (zb österr. Sozialversicherungsnummer</param>
        /// <returns>tatsächliches objekt oder null wenn nicht im Cache vorhanden</returns>
        public datenbankKlasse getCached(int _ID)
        {

            if (daten.TryGetValue(_ID, out T retObj))
            {
                return retObj;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Holt daten aus der DB und cached sie im Programm
        /// </summary>
        /// <param name="pWhere">Filter für die Abfrage</param>
        /// <returns></returns>
        public Dictionary<int, T> get(FilterBy<T> pWhere) { return get(pWhere, pNoEvents: false); }
        public Dictionary<int, T> get(FilterBy<T> pWhere, bool pNoEvents) { return get(pWhere, pNoEvents: pNoEvents, pPessimisticMode: false); }
        public Dictionary<int, T> get(FilterBy<T> pWhere, bool pNoEvents, bool pPessimisticMode)
        {
            return pWhere.get(pNoEvents, pPessimisticMode, this);
        }
        #endregion

        #region datenbankKlasseÄñderungen


        /// <summary>
        /// Gibt den Beispielgenerator des Typen zurück
        /// </summary>
        public T BeispielElement
        {
            get
            {
                if (this.beispielElement == null)
                {
                    this.beispielElement = new T() { DatenbankStatus = Tools.Database.BOStatus.notSaved };
                    beispielElement.StandardWerteVorausfuellen(this.Parent);
                }
                return this.beispielElement;
            }
            set { this.beispielElement = value; }
        }

        /// <summary>
        /// Gigt den Typ der Klasse im Behälter zurück
        /// </summary>
        public Type BOType
        {
            get { return typeof(T); }
        }

        /// <summary>
        /// gibt ein spaltenelement als gecastetes datenbankklaseelement zurück
        /// </summary>
        public datenbankKlasse BeispielElementAsDK
        {
            get
            {
                return this.BeispielElement;
            }
        }


        /// <summary>
        /// gibt ein spaltenelement als T typisiertes element zurück
        /// </summary>
        public T ErstesElement
        {
            get
            {
                return this.Values.FirstOrDefault();
            }
        }
        #endregion
        #region Anlegen, Ändern, Löschen
        #region add
        /// <summary>
        /// Fügt ein Element nur temporär (im RAM) hinzu
        /// </summary>
        /// <param name="_zuHinzufuegen">objekt das hinzugefügt wird</param>
        public void AddLeise(T _zuHinzufuegen)
        {
            if (daten.ContainsKey(_zuHinzufuegen.ID))
            {
                throw new Exception($"Objekt vom Typ {_zuHinzufuegen.GetType().Name} mit ID {_zuHinzufuegen.ID} kann nicht hinzugefügt, werden, " +
                    $"da es sich bereits in der Liste befindet. Mögliche Ursache: Uhrzeitangabe in Feld in dem nur Datum stehen sollte.");
            }
            daten.Add(_zuHinzufuegen.ID, _zuHinzufuegen);
        }

        /// <summary>
        /// Fügt Elemente nur temporär (im RAM) hinzu
        /// </summary>
        /// <param name="_neu"></param>
        public void AddRangeLeise(IEnumerable<T> _neu)
        {
            foreach (T toAdd in _neu)
                this.AddLeise(toAdd);

        }

        private void Add(T _neu)
        {
            this.AddLeise(_neu);
            Parent.RaiseEvent(new List<datenbankKlasse> { _neu }, true, false);
        }
        #endregion
        #region remove
        /// <summary>
        /// Entfernt Elemente nur temproär aus dem RAM
        /// </summary>
        /// <param name="_zuLoeschenId"></param>
        public void RemoveLeise(int _zuLoeschenId)
        {
            if (daten[_zuLoeschenId] is Personaleinsatzplaner.Interface.IDatenfeldBezeichnung bez)
            {
                bez.Bezeichnung = "Daten geändert. Fenster schließen und neu öffnen!";
            }
            this.daten.Remove(_zuLoeschenId);  
           
        }


        /// <summary>
        /// Entfernt eine liste von Elementenusnur temporär aus dem RAM
        /// </summary>
        /// <param name="_alt"></param>
        public void RemoveRangeLeise(List<T> _alt)
        {
            foreach (T x in _alt)
                this.RemoveLeise(x.ID);
        }
        private void Remove(T _zuLoeschen)
        {
            this.RemoveLeise(_zuLoeschen.ID);
            Parent.RaiseEvent(new List<datenbankKlasse> { _zuLoeschen }, true, true);

        }

        private void RemoveRange(List<T> _alt)
        {
            this.RemoveRangeLeise(_alt);
            Parent.RaiseEvent(_alt.Cast<datenbankKlasse>().ToList(), true, true);

        }
        #endregion
        /// <summary>
        /// Fügt ein Element der Datenbank und dem Cache unter Berücksichtigung der Geschwindigkeit hinzu
        /// 
        /// ersetzt die neuen Daten
        /// </summary>
        /// <param name="_neu">objekt das hinzugefügt werden soll</param>
        public void InDBNeuAnlegenOhneNeueIdAbzufragenOderStatusAnzupassen(IEnumerable<T> _neu)
        {
            string sqlQuery;
            foreach (T _upzudaten in _neu)
            {
                UpdateZuletztBearbeitetFelder(_upzudaten, Program.BenutzerAktuell?.Mitarbeiter);
            }
            sqlQuery = string.Join(Environment.NewLine, _neu.Select(x => this.getInsertCommand(x)));
            //EventHandler auslösen
            Parent.RaiseBevoreSqlSentEvent(typeof(IEnumerable<T>), sqlQuery, Enumeration.SqlRequestActionType.InsertBulk);
            using (var loggerScope = new BusinessModell.Mapper.TransactionScopeLogger("InDBNeuAnlegenOhneNeueIdAbzufragenOderStatusAnzupassen"))
            using (var ts = new System.Transactions.TransactionScope(Required, DatenbankAustausch.GetTimeoutTimeSpan(_neu.Count())))
            {
                loggerScope.CheckAfterScopeCreated();

                //Protokoll schreiben
                LogSqlChangeLocal(_neu, sqlQuery, "Insert");

                using (SqlConnection conn = new SqlConnection(this.Parent.SqlConnString))
                {
                    conn.Open();
                    //DB anlegen
                    int i = new SqlCommand(sqlQuery, conn) { CommandTimeout = _neu.Count() }.ExecuteNonQuery();
                    if (i != _neu.Count())
                        throw new Exception($"Fehler beim Anlegen von Datensaetzen (Das Speichern wurde von der Datenbank nicht bestätigt - Erfolg unklar). Wurde Datensatz von verschiedenen PCs gleichzeitig bearbeitet? Bitte starten Sie das Programm neu und versuchen Sie es nochmal.");
                }

                loggerScope.CheckBeforeComplete();
                ts.Complete();
                loggerScope.CheckAfterComplete();

            }
        }

        /// <summary>
        /// Fügt ein Element der Datenbank(SQL) und dem Cache unter Berücksichtigung der Geschwindigkeit hinzu
        /// ersetzt die neuen Daten
        /// </summary>
        /// <param name="_neu">objekt das hinzugefügt werden soll</param>
        /// <param name="_connectionString"></param>
        private void InDBNeuAnlegen(T _neu, string _connectionString, BOMitarbeiter bearbeiter)
        {
            UpdateZuletztBearbeitetFelder(_neu, bearbeiter);
            string sqlQuery = getInsertCommand(_neu);
            string sqlQueryGiveBack = sqlQuery + "; select scope_identity() as id"; //scope_identity sichert danke am server ab, dass es nicht zu einer demographischen Verschiebung in einem Parallelvorgang kommt
            object proposedID;
            //EventHandler auslösen
            Parent.RaiseBevoreSqlSentEvent(typeof(T), sqlQueryGiveBack, Enumeration.SqlRequestActionType.Insert);
            using (var loggerScope = new BusinessModell.Mapper.TransactionScopeLogger("InDBNeuAnlegen"))
            using (var ts = new System.Transactions.TransactionScope(Required, DatenbankAustausch.GetTimeoutTimeSpan(1)))
            {
                loggerScope.CheckAfterScopeCreated();

                //Protokoll schreiben
                LogSqlChangeLocal(new List<T> { _neu }, sqlQueryGiveBack, "Insert");

                using (SqlConnection conn = new SqlConnection(_connectionString))
                {
                    conn.Open();
                    //DB anlegen (ID holen)
                    proposedID = new SqlCommand(sqlQueryGiveBack, conn).ExecuteScalar();
                }

                loggerScope.CheckBeforeComplete();
                ts.Complete();
                loggerScope.CheckAfterComplete();
            }

            if (proposedID is decimal)
            {
                _neu.DatenbankStatus = Tools.Database.BOStatus.saved;
                _neu.ID = Convert.ToInt32(proposedID);
                _neu.DatenbankStatus = Tools.Database.BOStatus.saved;
            }
            else if (_neu.ID >= 0)
            {
                _neu.DatenbankStatus = Tools.Database.BOStatus.saved;
            }
            else
            {
                throw new Exception($"Beim Speichern des neuen Objekts wurde von der Datenbank keine ID bekannt gegeben. Bitte starten Sie Ellemex neu um nicht mit einem ungültigen Cache zu arbeiten.\n{sqlQueryGiveBack}");
            }
        }
        
        /// <summary>
        /// Implementiert das IBOContainer-Interface als DB_ADD überhass Methode. aberganaugleich zu 
        /// </summary>
        /// <param name="neu"></param>
        public void AddInklInDBNeuAnlegen(datenbankKlasse neu)
        {
            this.AddInklInDBNeuAnlegen((T)neu);
        }    

        public void AddInklInDBNeuAnlegen(T _neu)
        {
            this.InDBNeuAnlegen(_neu, Parent.SqlConnString, Program.BenutzerAktuell?.Mitarbeiter);
            this.Add(_neu);
        }

        /// <summary>
        /// Fügt ein Element der Datenbank und dem Cache unter Berücksichtigung der Geschwindigkeit hinzu
        /// </summary>
        /// <param name="_neu"></param>
        public void AddRangeInklInDBNeuAnlegen(List<T> _neu)
        {
            this.AddRangeInklInDBNeuAnlegen(_neu, Program.BenutzerAktuell?.Mitarbeiter);
        }

        /// <summary>
        /// Fügt ein Element der Datenbank und dem Cache unter Berücksichtigung der Geschwindigkeit hinzu
        /// </summary>
        /// <param name="_neu"></param>
        /// <param name="bearbeiter"></param>
        public void AddRangeInklInDBNeuAnlegen(List<T> _neu, BOMitarbeiter bearbeiter)
        {
            if (_neu.Count == 0)
                return;
            using (var loggerScope = new BusinessModell.Mapper.TransactionScopeLogger("AddRangeInklInDBNeuAnlegen"))
            using (var ts = new System.Transactions.TransactionScope(Required, DatenbankAustausch.GetTimeoutTimeSpan(_neu.Count*2)))
            {
                loggerScope.CheckAfterScopeCreated();

                for (int ii = 0; ii < _neu.Count; ii++)
                {
                    this.InDBNeuAnlegen(_neu[ii], Parent.SqlConnString, bearbeiter);
                    this.AddLeise(_neu[ii]);
                }

                loggerScope.CheckBeforeComplete();
                ts.Complete();
                loggerScope.CheckAfterComplete();
            }

            Parent.RaiseEvent(_neu.Cast<datenbankKlasse>().ToList(), true, false);
        }
        /// <summary>
        /// Aktualisiert ein Element der Datenbank (SQL) und dem Cache unter Berücksichtigung der Geschwindigkeit hinzu
        /// </summary>
        /// <param name="_upzudaten">Element das geändert wird</param>
        /// <param name="_ueberschreibZeile">in welcher ZEILE die ID geändert werden soll. (!= _upzudaten.ID) falls normales update</param>
        /// <param name="_idChange">Gibt an ob neue ID gültig werden soll</param>
        /// <param name="_connString">Parameter für DB-Connection</param>
        /// <returns></returns>
        private void InDBUpdaten(T _upzudaten, int _ueberschreibZeile, bool _idChange, string _connString)
        {
            UpdateZuletztBearbeitetFelder(_upzudaten, Program.BenutzerAktuell?.Mitarbeiter);
            string sqlQuery = getUpdateCommand(_upzudaten, _ueberschreibZeile);
            Parent.RaiseBevoreSqlSentEvent(typeof(T), sqlQuery, Enumeration.SqlRequestActionType.Update);

            using (var loggerScope = new BusinessModell.Mapper.TransactionScopeLogger("InDBUpdaten"))
            {

                //Protokoll schreiben
                LogSqlChangeLocal(new List<T>() { _upzudaten }, sqlQuery, "Update");

                using (SqlConnection conn = new SqlConnection(_connString))
                {
                    conn.Open();
                    //DB aktualisieren
                    int i = new SqlCommand(sqlQuery, conn).ExecuteNonQuery();
                    if (i != 1)
                        throw new Exception($"Fehler beim aktualisieren des Datensatzes (Das Speichern wurde von der Datenbank nicht bestätigt - Erfolg unklar). Wurde Datensatz von verschiedenen PCs gleichzeitig bearbeitet? Bitte starten Sie das Programm neu und versuchen Sie es nochmal.");
                }
            }

            _upzudaten.DatenbankStatus = Tools.Database.BOStatus.saved;

            Parent.RaiseEvent(new List<datenbankKlasse>() { _upzudaten }, true, _idChange);

        }

        /// <summary>
        /// Implementiert das IBOContainer-Interface als DB_update überHass Methode.
        /// </summary>
        /// <param name="_upzudaten"></param>
        public void InDBUpdaten(datenbankKlasse _upzudaten)
        {
            this.InDBUpdaten((T)_upzudaten);
        }

        public void InDBUpdaten(T _upzudaten)
        {
            InDBUpdaten(_upzudaten, _upzudaten.ID, false, Parent.SqlConnString);
        }

        /// <summary>
        /// Aktualisiert Elemente der Datenbank(SQL) m Cache unter Berücksichtigung der Geschwindigkeit
        /// </summary>
        /// <param name="_upzudaten">Elemente die geändert werden</param>
        public void InDBUpdaten(List<T> _upzudaten)
        {
            this.InDBUpdaten(_upzudaten, Parent.SqlConnString);
        }

        /// <summary>
        /// Aktualisiert eine Liste von DB-Elementen (SQL) unter Berücksichtigung der Geschwindigkeit
        /// </summary>
        /// <param name="_upzudaten"></param>
        private void InDBUpdaten(List<T> _upzudaten, string _connString)
        {
            if (_upzudaten.Count == 0)
                return;

            foreach (T element in _upzudaten)
            {
                UpdateZuletztBearbeitetFelder(element, Program.BenutzerAktuell?.Mitarbeiter);
            }
            string sqlQuery = string.Join(Environment.NewLine, _upzudaten.Select(x => this.getUpdateCommand(x, x.ID)).ToArray());
            Parent.RaiseBevoreSqlSentEvent(typeof(T), sqlQuery, Enumeration.SqlRequestActionType.Update);

            using (var loggerScope = new BusinessModell.Mapper.TransactionScopeLogger("InDBUpdaten"))
            using (var ts = new System.Transactions.TransactionScope(Required,DatenbankAustausch.GetTimeoutTimeSpan(_upzudaten.Count)))
            {
                loggerScope.CheckAfterScopeCreated();

                //Protokoll schreiben
                LogSqlChangeLocal(_upzudaten, sqlQuery, "Update");
                using (SqlConnection conn = new SqlConnection(_connString))
                {
                    conn.Open();
                    //DB aktualisieren
                    int i = new SqlCommand(sqlQuery, conn) { CommandTimeout = _upzudaten.Count }.ExecuteNonQuery();
                    if (i != _upzudaten.Count)
                        throw new Exception($"Fehler beim aktualisieren von Datensaetzen (Das Speichern wurde von der Datenbank nicht bestätigt - Erfolg unklar). Wurde Datensatz von verschiedenen PCs gleichzeitig bearbeitet? Bitte starten Sie das Programm neu und versuchen Sie es nochmal.");
                }

                loggerScope.CheckBeforeComplete();
                ts.Complete();
                loggerScope.CheckAfterComplete();
            }
            _upzudaten.ForEach(x => x.DatenbankStatus = Tools.Database.BOStatus.saved);

            Parent.RaiseEvent(_upzudaten.Cast<datenbankKlasse>().ToList(), true, false);

        }
        #region remove
        /// <summary>
        /// Aus der Datenbank (SQL) löschen (und nicht mehr cachen)
        /// </summary>
        /// <param name="_zuLoeschen">Element das gelöscht wird</param>
        /// <param name="_connstring"></param>
        /// <returns></returns> 
        private void InDBLoeschen(T _zuLoeschen, string _connstring)
        {

            string sqlQuery = getDeleteCommand(_zuLoeschen, false);
            Parent.RaiseBevoreSqlSentEvent(typeof(T), sqlQuery, Enumeration.SqlRequestActionType.Delete);

            using (var loggerScope = new BusinessModell.Mapper.TransactionScopeLogger("InDBLoeschen"))
            {

                //Protokoll schreiben
                LogSqlChangeLocal(new List<T> { _zuLoeschen }, sqlQuery, "Delete");

                using (SqlConnection conn = new SqlConnection(_connstring))
                {
                    conn.Open();
                    int isOk = new SqlCommand(sqlQuery, conn).ExecuteNonQuery();
                    if (isOk != 1)
                        throw new KeyNotFoundException($"Fehler beim Löschen in Datenbank. Wurde das Objekt schon von einem anderen PC aus gelöscht? \nBei Befehl:{sqlQuery}\nServerantwort:{isOk} (Erwartet: 1)");
                }
            }
            _zuLoeschen.DatenbankStatus = Tools.Database.BOStatus.deleted;
        }

        /// <summary>
        /// Aus der Datenbank (SQL) löschen (und nicht mehr cachen) mit Berücksichtigung der Geschwindigkeit
        /// </summary>
        /// <param name="_datenObjekte">Element das gelöscht wird</param>
        /// <param name="_sqlConnectionString">Verbindung über welche Datenbank gelöscht werden soll</param>
        private void InDBLoeschen(List<T> _datenObjekte, string _sqlConnectionString, bool _fast /* true = schnelles Löschen über ID */)
        {
            if (_datenObjekte.Count == 0)
                return;
            string sqlQuery = string.Join(Environment.NewLine, _datenObjekte.Select(x => this.getDeleteCommand(x, _fast)).ToArray());
            Parent.RaiseBevoreSqlSentEvent(typeof(T), sqlQuery, Enumeration.SqlRequestActionType.Delete);

            using( var loggerScope = new BusinessModell.Mapper.TransactionScopeLogger("InDBLoeschen")) { 

            //Protokoll schreiben
            LogSqlChangeLocal(_datenObjekte, sqlQuery, "Delete");

            using (SqlConnection conn = new SqlConnection(_sqlConnectionString))
            {
                conn.Open();
                //DB löschen
                    int timeout = _datenObjekte.Count>60?_datenObjekte.Count:60;
                    int isOk = new SqlCommand(sqlQuery, conn) { CommandTimeout = timeout }.ExecuteNonQuery();
                    if (isOk != _datenObjekte.Count)
                        throw new ErrorWhileSQLDelete($"Fehler beim Löschen in Datenbank. Wurde ein Objekt schon von einem anderen PC aus gelöscht? \nBei Befehl:{sqlQuery}\nServerantwort:{isOk} (Erwartet: {_datenObjekte.Count})");
                }
            }
            _datenObjekte.ForEach(x => x.DatenbankStatus = Tools.Database.BOStatus.deleted);
        }

        /// <summary>
        /// Entfernt ein Element unter Berücksichtigung der Geschwindigkeit
        /// </summary>
        /// <param name="zuLoeschen"></param>
        public void RemoveInklInDBLoeschen(datenbankKlasse zuLoeschen)
        {
           this.RemoveInklInDBLoeschen((T)zuLoeschen);
        }

        public void RemoveInklInDBLoeschen(T _alt)
        {
            this.InDBLoeschen(_alt, Parent.SqlConnString);
            this.Remove(_alt);
        }




        /// <summary>
        /// Entfernt eine Liste von Elementen unter Berücksichtigung der Geschwindigkeit aus der DB
        /// </summary>
        /// <param name="_alt"></param>
        public void RemoveRangeInklInDBLoeschen(List<T> _alt) {             this.RemoveRangeInklInDBLoeschen(_alt,_fast:false); }
        public void RemoveRangeInklInDBLoeschen(List<T> _alt, bool _fast)
        {
            if (_alt.Count == 0)
                return;
            this.InDBLoeschen(_alt, Parent.SqlConnString, _fast);
            this.RemoveRange(_alt);
        }
        #endregion
        #region SQL Komplize

        static DataTable Select(string connectionString, string query, int iMaxTries, int iRetryInterval)
        {
            if (iRetryInterval <= 5)
            {
                throw new ArgumentException("Retry Intervall muss größer als 5 sein.");
            }
            for (int i = 0; i < iMaxTries; i++)
            {
                try
                {
                    using (SqlDataAdapter adapter = new SqlDataAdapter(query, connectionString))
                    {

                        DataTable dt = new DataTable();
                        adapter.Fill(dt);
                        return dt;
                    }
                }
                #region handle exception
                catch (Exception e)
                {
                    Tools.Security.Logger.writeToLogfile($"Fehler bei Datenabfrage. \nVersuch:{i + 1}/{iMaxTries} \nAbfrage:\n{query} \nFehler:\n{e.ToString()}");

                    //Connection schließen, falls sie offen ist
                    SqlConnection.ClearAllPools();
                    if (i + 1 < iMaxTries)
                    {
                        //Im Falle eines Verbindungsfehlers warten wir ein wenig bis zum nächsten Versuch!
                        System.Threading.Thread.Sleep(iRetryInterval * 1000);
                    }
                    else
                    {
                        throw; //remember: do not us throw e !!
                    }
                    #endregion
                }
            }
            throw new InvalidOperationException("Fehler in vorangehender Schleife. Dieser Code sollte nie erreicht werden.");
        }


        /// <summary>
        /// zuerst wird die sql abfrage ausgeführt. danach im RAM nach den Objekten gesucht die schon im Cache sind, und nur die noch nicht vorhandenen neu angelegt
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public Dictionary<int, T> Select(string query, Dictionary<int, T> cache, bool pNoEvents)
        {
            List<datenbankKlasse> changedItems = new List<datenbankKlasse>();
            List<datenbankKlasse> newItems = new List<datenbankKlasse>();
            List<datenbankKlasse> removedItems = new List<datenbankKlasse>();

            Dictionary<int, T> retVal = new Dictionary<int, T>();

            //EventHandler auslösen
            Parent.RaiseBevoreSqlSentEvent(typeof(T), query, Enumeration.SqlRequestActionType.Select);
         
            foreach (DataRow reader in Select(Parent.SqlConnString, query, 3, 6).Rows)
            {
                int id = (int)reader["ID"];

                if (!cache.TryGetValue(id, out T _objekt)) //falls das objekt nicht im cache liegt
                {
                    _objekt = new T()
                    {
                        DatenbankStatus = Tools.Database.BOStatus.saved
                    };
                    _objekt.ID = id;
                    AddLeise(_objekt);
                    #region add to *new  
                    newItems.Add(_objekt);
                    #endregion
                }
                else
                {
                    cache.Remove(id);
                }

                if (Mapping.setBusinessObjectValues(_objekt, reader, this.Parent.DbContextDescriptor))
                {
                    #region add to *changed
                    if (newItems.LastOrDefault() != _objekt) // schon eingetragen wegen cache
                    {
                        changedItems.Add(_objekt);
                    }
                    #endregion
                }
                _objekt.DatenbankStatus = Tools.Database.BOStatus.saved;
                retVal.Add(id, _objekt);
            }
            if (cache.Values.Count > 0)//alle frischen abfragewerte wurden aus dem cahe entfernt niewieder angesehene einträge müssen noch beteiligt werden
            {
                RemoveRangeLeise(cache.Values.ToList());
                foreach (T el in cache.Values)
                {
                    #region add to *removed
                    removedItems.Add(el);
                    #endregion
                }
            }

            if (!pNoEvents)
            {
                if (newItems.Count > 0 || changedItems.Count > 0 || removedItems.Count > 0) //if any filter delivers no results generating an empty event will powerconflict i
                    Parent.RaiseEvent(newItems.Concat(changedItems).Concat(removedItems).ToList(), false, false); //EventHandler auslösen
            }

            return retVal; 
        }
        #endregion
        /// <summary>
        /// Diese Methode verlangt ein sehr strenges csv-Format. />
        /// </summary>
        /// <param name="dt"></param>
        public void InsertUpdateFromCsv(DataTable dt, bool onlyUpdateNoInserts)
        {
            this.CacheAll(pForce: true);
            //variablen

            List<T> objectstoUpdate = new List<T>();
            List<T> objectstonew = new List<T>();

            #region durchgang
            int lineNr = 0;
            foreach (DataRow reader in dt.Rows)
            {
                lineNr++;
                int? id = ((dt.Columns.Contains("ID") && !Convert.IsDBNull(reader["ID"])) ? new int?(int.Parse(reader["ID"].ToString())) : null);//null=neu einfügen
                T _objekt;
                if (!id.HasValue)
                {
                    _objekt = new T()
                    {
                        DatenbankStatus = Tools.Database.BOStatus.notSaved,
                        ID = -1
                    };
                    objectstonew.Add(_objekt);
                }
                else if (!this.daten.TryGetValue(id.Value, out _objekt))
                {
                    _objekt = new T()
                    {
                        DatenbankStatus = Tools.Database.BOStatus.notSaved,
                        ID = id.Value
                    };
                    objectstonew.Add(_objekt);
                }
                if (onlyUpdateNoInserts && (_objekt == null || _objekt.DatenbankStatus == Tools.Database.BOStatus.notSaved))
                {
                    Cliver.Message.Error($"Es wurden neue Elemente gefunden, obwohl nur Updates erlaubt sind. Siehe Zeile {lineNr}");
                    this.CacheAll(pForce: true);
                    return;
                }
                if (Mapping.setBusinessObjectValues(_objekt, reader, this.Parent.DbContextDescriptor))
                {
                    if (objectstonew.LastOrDefault() != _objekt) // schon eingetragen als neues Objekt
                    {
                        _objekt.DatenbankStatus = Tools.Database.BOStatus.geaendert;
                        objectstoUpdate.Add(_objekt);
                    }
                }

                string sadString = _objekt.isEigenschaftenKomplett(pChecksWithDbGetsAllowed: true, this.Parent);
                if (!string.IsNullOrEmpty(sadString))
                {
                    this.CacheAll(pForce: true);
                    throw new Exception(sadString);
                }
            }
            #endregion
            if (Cliver.Message.YesNo($"Wollen Sie wirklich in die Datenbank {this.Parent.DBName} {objectstonew.Count()} Elemente neu importieren und {objectstoUpdate.Count()} bestehende Elemente überschreiben?"))
            {
                this.AddRangeInklInDBNeuAnlegen(objectstonew);
                this.InDBUpdaten(objectstoUpdate);
            }
            else
            {
                this.CacheAll(pForce: true);
            }
        }
      
        /// <summary>
        ///gibt die cache-version des objekts als das jeweilige objekt zurück (object) NULL wenn nicht im cache gelandet
        /// </summary>
        /// <param name="_ID"></param>
        /// <returns></returns>
        public object getCachedAsObject(int _ID)
        {
            try
            {
                return this.daten[_ID];
            }
            catch { return null; }
        }
        #endregion
        #region Iterator
        public  Dictionary<int,T>.ValueCollection Values { get => daten.Values; }

        #endregion Iterator
        #region utility (make bi-directional binding work) and formatting etc
        public bool CacheContainsKey(int Id) => this.daten.ContainsKey(Id);
        public int CountCache() => Values.Count;
        /// <summary>
        /// liefert liste an objekten zurück welcher unter anderem System connecte aufgrund ihres typs (werden aus cache genommen) nicht vollständig sind.
        /// */
        /// </summary>
        /// <returns></returns>
        public IEnumerable<datenbankKlasse> getAllCached() => this.Values.Cast<datenbankKlasse>().ToList();

        /// <summary>
        /// ermittelt welche der gecachten objekte noch resourcenverweise haben,
        /// z.b. ein zusatedatenobjekt welches mit einem qurllendaten verbunden ist obwohl das quellendatenobjekt in der db nicht existiert.
        /// z.b. ein personaleinsatz mit eienr idverbindung auf ein nicht existierendes arbeitsplatzobjekt. kann vorkommen wenn ein objekt verändert/ggel
        /// </summary>
        public string CheckDBOsForIsEigenschaftenKomplett(bool pChecksWithDbGetsAllowed)
        {
            StringBuilder sb = new StringBuilder();
            foreach (datenbankKlasse dbo in this.getAllCached())
            {
                T x = (T)dbo;
                string s = x.isEigenschaftenKomplett(pChecksWithDbGetsAllowed, Parent);
                if (!string.IsNullOrEmpty(s))
                {
                    sb.AppendFormat("{0}: {1}", x.ToStringUserReadable(), s).AppendLine();
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// gibt eine Liste mit den reinen, hartzugeordneten Elementen des Typen  zurück
        /// db.getAsDatenbankObject für falls vorhanden is-cache
        /// </summary>
        public IEnumerable<object> getAllCachedAsObjects() => this.Values;
        private static void LogSqlChangeLocal(IEnumerable<T> _upzudaten, string query, string aktion)
        {
            Tools.Security.Logger.writeToLogfile(aktion + ": " + query, "Transaktion Monitor");
        }
        #endregion
    }
}
