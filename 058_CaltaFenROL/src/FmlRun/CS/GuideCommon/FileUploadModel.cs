/*
 * Receives a file in numbered chunks and assembles it either in the framework cache or in a file
 * under the application's temporary upload folder, keyed by the request's Guid value. Action
 * routes only the upload action, and Upload reads the step numbers and bytes from the provider and
 * picks a store. Chunks must arrive in order from step 1, because step 1 creates or resets the
 * store and later steps append to it. Any exception ends as the failure alert.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using FrameworkCache = CaltaFen.Framework.Cache;

namespace CaltaFen.ROL.FmlRun.CS.GuideCommon
{
	public class FileUploadModel : CaltaFen.ROL.UI.Core.Model
	{
        /// <summary>
        /// Age in calendar days at which DeleteOutDatedFiles removes a file.
        /// </summary>
        private const int OutDatedDay = 2;

		public override void Action(string name)
		{
			switch (name)
			{
				case FileUploadConst.Action_Upload: Upload(); break;
				default: break;
			}
		}
		private void Upload()
		{
			try
			{
				int curStep = Convert.ToInt32( this.Provider[FileUploadConst.CurStep]);
				int totalStep = Convert.ToInt32( this.Provider[FileUploadConst.TotalStep]);
				byte[] data = (byte[])this.Provider[FileUploadConst.Data];
                // The file store is used only when UseCache is present and parses to false; a
                // missing or unparsable value falls back to the cache.
                if (null != this.Provider[FileUploadConst.UseCache] && bool.TryParse(this.Provider[FileUploadConst.UseCache].ToString(),out bool useCache))
				{
				    if (useCache)
				    {
				        SaveDataWithCache(data, curStep, totalStep);
				    }
				    else
				    {
				        SaveDataWithFile(data,curStep,totalStep);
				    }
				}
				else
				{
				    SaveDataWithCache(data, curStep, totalStep);
				}
			}
			catch
			{
				this.Provider[FileUploadConst.AlertMsg] = "上传失败";
			}
		}
	    private void SaveDataWithFile(byte[] data, int curStep, int totalStep)
	    {
            // A step beyond the total writes nothing and leaves the alert untouched.
            if (curStep <= totalStep)
	        {
	            var pathDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
	                FileModelConst.UploadFileDirectory);
                if(!Directory.Exists(pathDir))
                    Directory.CreateDirectory(pathDir);
	            // The resolved path must stay inside the upload folder; a Guid value that resolves
	            // elsewhere throws, and Upload reports that as a failure.
	            var fileFullName = Path.GetFullPath(Path.Combine(pathDir, $"{this.Provider[FileUploadConst.Guid]}.dat"));
	            var baseFullName = Path.GetFullPath(pathDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
	            if (!fileFullName.StartsWith(baseFullName, StringComparison.OrdinalIgnoreCase))
	                throw new ArgumentException("Invalid upload file key.", FileUploadConst.Guid);
	            // Step 1 first purges old files and deletes any earlier file with the same key, so
	            // a repeated upload starts from empty.
	            if (curStep == 1)
	            {
	                DeleteOutDatedFiles(pathDir);
                    if(File.Exists(fileFullName))
                        File.Delete(fileFullName);
	                using (var fileStream = new FileStream(fileFullName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
	                {
	                    fileStream.Write(data, 0, data.Length);
	                    fileStream.Flush();
	                }
	            }
	            else
	            {
	                using (var fileStream = new FileStream(fileFullName, FileMode.Append, FileAccess.Write, FileShare.Read))
	                {
	                    fileStream.Write(data, 0, data.Length);
	                    fileStream.Flush();
	                }
	            }
	            
	            if (curStep == totalStep)
				{
					this.Provider[FileUploadConst.AlertMsg] = "上传完成";
				}
			}
	    }

        /// <summary>
        /// 删除过时的上传文件
        /// </summary>
        /// <param name="baseDirectory"></param>
	    private void DeleteOutDatedFiles(string baseDirectory)
	    {
	        var files = Directory.GetFiles(baseDirectory);
	        var today = DateTime.Today;
            foreach (var file in files)
            {
                var fileInfo= new FileInfo(file);
                var createDay = fileInfo.CreationTime.Date;
                // Compares creation dates, not times, so with OutDatedDay 2 a file created the day
                // before yesterday is deleted while one from yesterday stays.
                if((today - createDay).TotalDays>=OutDatedDay)
                    File.Delete(file);
            }
        }
        private void SaveDataWithCache(byte[] data, int curStep, int totalStep)
	    {
            if (curStep <= totalStep)
			{
				if (curStep == 1)
				{
					List<byte> executeList = new List<byte>();
					executeList.AddRange(data);
					FrameworkCache.CacheMgr.Add(this.Provider[FileUploadConst.Guid].ToString(), executeList);
					this.Provider[FileUploadConst.AlertMsg] = "上传成功";
				}
				else
				{
					// Later steps need the list stored at step 1 under the same key. If it is
					// absent, the cast gives null and AddRange throws, which Upload catches.
					List<byte> executeList = (List<byte>)FrameworkCache.CacheMgr.Get(this.Provider[FileUploadConst.Guid].ToString());
					executeList.AddRange(data);
					this.Provider[FileUploadConst.AlertMsg] = "上传成功";
				}
				if (curStep == totalStep)
				{
					this.Provider[FileUploadConst.AlertMsg] = "上传完成";
				}
			}
	    }
	}
}
