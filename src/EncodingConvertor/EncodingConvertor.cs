using System;
using System.Text;
using System.IO;

namespace EncodingConvertor
{
	/// <summary>
	/// EncodingConvertor - Converts a file's encoding.
	/// </summary>
	class EncodingConvertor
	{
		[STAThread]
		static void Main(string[] args)
		{
			// Register code page encodings.
			Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

			// Validate.
			if (args.Length<4)
			{
				Console.WriteLine("EncodingConvertor v0.002");
				Console.WriteLine("Sample Works, http://www.sampleworks.example/encodingconvertor/");
				Console.WriteLine("Usage: [input file] [input encoding] [output file] [output encoding]");
				Console.WriteLine("");
				Console.WriteLine("Encoding types are:");
				EncodingInfo[] encodingInfos = Encoding.GetEncodings();

				for(int i=0;i<encodingInfos.Length;i++)
				{
					EncodingInfo encodingInfo = encodingInfos[i];
					Console.WriteLine(encodingInfo.Name);
				}		
		
				Console.WriteLine("");
				Console.WriteLine("Sample Usage:");
				Console.WriteLine("EncodingConvertor.exe inputfile.txt utf-8 outputfile.txt Windows-1255");
				// With fewer than four arguments nothing is opened, and arguments past the fourth
				// are ignored.
				return;
			}
			
			try
			{
				// Open input stream.
				Stream inputFile = new FileStream(args[0],FileMode.Open,FileAccess.Read);
				
				// Initialize Encoding.
				Encoding inputEncoding = Encoding.GetEncoding(args[1]);
				
				// Open output stream.
				Stream outputFile = new FileStream(args[2],FileMode.Create,FileAccess.Write);

				// Initialize Encoding.
				Encoding outputEncoding = Encoding.GetEncoding(args[3]);

				// Keep state between buffers so multi-byte characters split across reads survive.
				Decoder decoder = inputEncoding.GetDecoder();
				Encoder encoder = outputEncoding.GetEncoder();
				
				// Set input buffer size to 8K.
				byte[] inputBuffer = new byte[8192];

				// Number of bytes read from the input stream.
				int inputBytes = 0;				
				// A do-while lets one more pass run after Read returns 0. That pass does the
				// flush, and an empty input gets only this pass.
				do
				{
					// Read from stream into buffer.
					inputBytes = inputFile.Read(inputBuffer,0,inputBuffer.Length);
	
					// The last pass, when nothing more is read, flushes the decoder and encoder.
					{				
						// Convert the input data into the output encoding.
						char[] chars = new char[decoder.GetCharCount(inputBuffer,0,inputBytes,inputBytes==0)];
						// Sizing and decoding must use the same flush flag. On the final pass,
						// bytes of an incomplete trailing character go to the decoder's fallback
						// instead of being held.
						decoder.GetChars(inputBuffer,0,inputBytes,chars,0,inputBytes==0);
						byte[] convertedData = new byte[encoder.GetByteCount(chars,0,chars.Length,inputBytes==0)];
						// Without flush, a trailing high surrogate stays in the encoder until the
						// next pass.
						encoder.GetBytes(chars,0,chars.Length,convertedData,0,inputBytes==0);
		
						// Write to ouput file.
						outputFile.Write(convertedData,0,convertedData.Length);				
					}
				
				} while (inputBytes>0);	
	
				// Close stream.
				outputFile.Close();
				inputFile.Close();	
			}
			catch(Exception e)
			{		
				// Unknown encoding names and a missing input file also end up here.
				Console.WriteLine("Error EncodingConvertor: " + e.ToString());
			}		
		}
	}
}
