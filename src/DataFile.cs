/*
 * Reads and writes whole text files as a singleton, creating the target directory when it is
 * missing. ReadFile returns the file's full contents. When the file does not exist, ReadFile
 * creates it empty and returns an empty string, so a later read finds it. SaveFile replaces any
 * existing content with the UTF-8 bytes of the given string.
 */
using System.IO;
using System.Text;

public class DataFile : SingletonInstance<DataFile>
{
    public override void OnInstance()
    {
        base.OnInstance();
    }

    public string ReadFile(string filePath, string fileName)
    {
        string ret = "";
        if (!Directory.Exists(filePath))
        {
            Directory.CreateDirectory(filePath);
        }

        if (File.Exists(Path.Combine(filePath, fileName)))
        {
            FileStream fs = new FileStream(Path.Combine(filePath, fileName), FileMode.Open);
            ret = new StreamReader(fs).ReadToEnd();
            if (fs != null) fs.Close();
        }
        else
        {
            FileStream fs = new FileStream(Path.Combine(filePath, fileName), FileMode.Create);
            if (fs != null) fs.Close();
        }

        return ret;
    }


    public void SaveFile(string value, string filePath, string fileName)
    {
        if (!Directory.Exists(filePath))
        {
            Directory.CreateDirectory(filePath);
        }

        FileStream fs = new FileStream(Path.Combine(filePath, fileName), FileMode.Create);
        byte[] data = Encoding.UTF8.GetBytes(value);
        fs.Write(data, 0, data.Length);
        if (fs != null) fs.Close();
    }
}
