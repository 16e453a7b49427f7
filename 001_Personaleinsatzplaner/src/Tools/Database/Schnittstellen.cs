namespace Tools.Database
{
    /// <summary>Kennzeichnet Datenbankobjekte, die als Zeile in einem DataGridView dargestellt werden.</summary>
    public interface IBOAlsZeileInDataGridView { }

    /// <summary>Kennzeichnet Datenbankobjekte, von denen Hilfszeilen (z.B. Summen) in einer Tabelle abhängen.</summary>
    public interface IBOHilfszeilenabhaengigkeiten { }
}
