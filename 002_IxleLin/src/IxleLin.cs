/*
 * Reads a quote-delimited CSV of contact rows into an array of Person values and uploads them to
 * Salesforce through the SOAP binding as Lead or Contact records, optionally creating missing
 * Account records. GetParameter drives the whole run: it checks the network and the file, calls
 * CsvReadSetPersons to fill Persons and csvRecodeCount, then picks one of three Save methods. Each
 * Save method logs in, sends records in blocks of up to 200, logs out and reports its written
 * count through a ref parameter. The binding, connectEnable, Persons and csvRecodeCount are shared
 * instance state, so CsvReadSetPersons must run before any Save method, and login must run before
 * any binding call.
 */
using System;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using System.IO;
using IxleLin.sforce;
using System.Net.NetworkInformation;

namespace IxleLin
{
    /// <summary>
    /// One CSV row held as 29 strings in column order; the _A and _B groups are two parallel sets
    /// of address, phone, mail and URL columns, and the Save methods read none of the B group,
    /// Place or Remark fields.
    /// </summary>
    struct Person
    {
        public String FName;
        public String LName;
        /// <summary>
        /// CName is used as the Lead Company and as the name looked up exactly among Account
        /// records for Contacts.
        /// </summary>
        public String CName;
        public String Assign;
        public String Title;
        /// <summary>
        /// On read, Zip_A and Address_1_A are cut to at most 20 characters, Address_2_A to 40, and
        /// Address_3_A and Url_A to 255; the B group is cut the same way.
        /// </summary>
        public String Zip_A;
        public String Address_1_A;
        public String Address_2_A;
        public String Address_3_A;
        public String Place_A;
        public String Tel1_A;
        public String Tel4_A;
        public String Fax_A;
        public String Tel2_A;
        public String Email_A;
        public String Url_A;
        public String Zip_B;
        public String Address_1_B;
        public String Address_2_B;
        public String Address_3_B;
        public String Place_B;
        public String Tel1_B;
        public String Tel4_B;
        public String Fax_B;
        public String Tel2_B;
        public String Email_B;
        public String Url_B;
        public String Remark;
        public String Memo;

        /// <summary>
        /// Returns the base value-type result, which is the struct's type name and none of its
        /// field contents.
        /// </summary>
        public override String ToString()
        {
            return base.ToString();
        }
    }

    public class Connection
    {
        /// <summary>
        /// Scratch struct reused for every parsed row; assigning it into Persons copies it, and
        /// every field is overwritten per row, so earlier entries are not changed by later rows.
        /// </summary>
        private Person aPerson = new Person();
        public Boolean transmitEnable = true; // 転送実行可（true）
        /// <summary>
        /// Null until the first login; each login replaces it with a new instance that points at
        /// the server URL and session returned by that login.
        /// </summary>
        public sforce.SforceService binding;
        public Transmit transmit;   // 転送プログレスバー
        /// <summary>
        /// True between a successful login and the next logout; logout checks it so the service
        /// logout is only called for a live session.
        /// </summary>
        public Boolean connectEnable = false;

        // パラメータ
        public string UserName;     //ログインするSalesforceのユーザ名
        /// <summary>
        /// UserPassword and UserSecuToken are joined into one string at login and are never
        /// printed.
        /// </summary>
        public string UserPassword; //    ユーザーパスワード
        public string UserSecuToken;//    ユーザーセキュリティトークン
        /// <summary>
        /// GetParameter sends Contact records when this value contains "Contact", and Lead records
        /// otherwise.
        /// </summary>
        public string IsLeadContact;//    Lead/Contact
        /// <summary>
        /// Only matters for Contact uploads: only the exact value "Account" enables creating
        /// missing Accounts.
        /// </summary>
        public string IsCreateAccount;//   Account/NoAccount
        /// <summary>
        /// A null or missing path fails the File.Exists check in GetParameter, which reports code 2
        /// before any read.
        /// </summary>
        public string FilePath;     //転送するファイル名
        /// <summary>
        /// First counts every line of the file, then is reset to the number of rows that parsed;
        /// the Save methods treat it as the number of Persons entries to send.
        /// </summary>
        UInt32 csvRecodeCount = 0;
        /// <summary>
        /// Sized to the total line count, so when lines are skipped the entries past csvRecodeCount
        /// keep default values.
        /// </summary>
        Person[] Persons;

		// パラメータから、Salesforceのインスタンスに接続して、
		// 転送データファイルの内容を保存する
        public void GetParameter()
        {
            // Password and token are printed masked; only the user name, the two mode values and
            // the file path appear in clear.
            Console.WriteLine("UserName: {0}", UserName);
            Console.WriteLine("UserPassword: {0}", "********");
            Console.WriteLine("UserSecuToken: {0}", "********");
            Console.WriteLine("IsLeadContact: {0}", IsLeadContact);
            Console.WriteLine("IsCreateAccount: {0}", IsCreateAccount);
            Console.WriteLine("FilePath: {0}", FilePath);

            //ログイン処理

            //  ネットワーク接続のチェック

            if (this.checknetworkAvailable() == false)
            {
                // Each early exit shows a coded message (1 for no network, 2 for a missing file or
                // no rows) and closes the dialog before returning.
                transmit.SetText("ネットワーク使用できません。");
                transmit.ShowErrorMessage(1, "ネットワーク使用できません。");
                transmit.TransmitClose();
                return;
            }

            //  転送ファイルのチェック

            if (File.Exists(FilePath) == false)
            {
                transmit.SetText("転送データファイルがありません。");
                transmit.ShowErrorMessage(2, "転送データファイルがありません。");
                transmit.TransmitClose();
                return;
            }

            // er first holds the read result and later the chosen Save method's result; both
            // counters start at 0, and only the one passed by ref can change.
            Boolean er = false;
            UInt32 writedLeadCount = 0;
            UInt32 writedContactCount = 0;
            transmit.SetText("転送データ読み込み");
            er = this.CsvReadSetPersons();
            // csvRecodeCount holds only parsed rows here, so a file whose lines all lack 29 quoted
            // fields stops with code 2, like an empty file.
            if (er == false || csvRecodeCount <= 0)
            {
                transmit.SetText("転送データがありません。");
                transmit.ShowErrorMessage(2, "転送データがありません。");
                transmit.TransmitClose();
                return;
            }
            // Passes the row total before sending, to match the 1-based row numbers passed to
            // GetTransmitDataSize during upload.
            transmit.GetDataSize(csvRecodeCount);

            //  保存実行と対象の判定
            if ((IsLeadContact.Contains("Contact") == true))
            {
                // Contains means any value with "Contact" in it selects Contacts; Equals is exact
                // and case-sensitive, so any value but "Account" uploads Contacts without creating
                // Accounts.
                if (IsCreateAccount.Equals("Account"))
                {
                    // 取引先責任者へ追加と取引先が存在していないとAccountを作成する
                    er = this.SaveDataToContactAddAccount(ref writedContactCount);
                }
                else
                {
                    // 取引先責任者へ追加と取引先が存在していないとAccountを作成しない
                    er = this.SaveDataToContactNoAddAccount(ref writedContactCount);
                }
            }
            else
            {
                // リードへ追加
                er = this.SaveDataToLead(ref writedLeadCount);
            }

            // er is true even when no record was written. A false from an empty input or a failed
            // login skips this block.
            if (er == true)
            {
                transmit.SetButtonText("完了");
                // Only one Save method runs, so at most one counter is nonzero; when no record
                // succeeded, the generic completion text is used.
                if (writedLeadCount > 0)
                {
                    transmit.SetText("リード：" + writedLeadCount.ToString() + "件のデータ転送完了しました");
                }
                else if (writedContactCount > 0)
                {
                    transmit.SetText("取引先責任者：" + writedContactCount.ToString() + "件のデータ転送完了しました");
                }
                else
                {
                    transmit.SetText("データ転送完了しました");
                }
                // Waits three seconds in total after setting the completion text, before the
                // dialog is closed below.
                System.Threading.Thread.Sleep(1000);
                System.Threading.Thread.Sleep(1000);
                System.Threading.Thread.Sleep(1000);
            }

            //転送完了後、転送ダイアログを終了する
            transmit.TransmitClose();
		
        }
        // Contactオブジェクト(Accountなしの場合は作成もする)にデータを保存する

        public Boolean SaveDataToContactAddAccount(ref UInt32 writedCount)
        {
            // Returns false without uploading when there are no rows, or when login fails after
            // showing code 3; otherwise it returns true after logout, even if a block threw or
            // every record failed.
            Console.WriteLine();
            Console.WriteLine("SaveDataToContactAddAccount - Salesforce 取引先責任者へデータ保存(取引先を追加)・・・");

            UInt32 accountCount = 0;
            UInt32 writedRecords = 0;
            UInt32 blockCounts;

            // The guard also keeps csvRecodeCount - 1 in the loop bound from wrapping to a huge
            // unsigned value.
            if (csvRecodeCount > 0)
            {
                transmit.SetText("Salesforce 接続中です");
                connectEnable = login();
                if (connectEnable == true)
                {
                    
                    Console.WriteLine("--------- Contact -------------");

                    transmit.SetText("データ転送中");
                    // k walks the 200-record blocks, and (count-1)/200 is the last block index;
                    // for example, 450 rows give k = 0, 1, 2.
                    for (uint k = 0; k <= (csvRecodeCount - 1) / 200; k++)
                    {
                        if (k == (csvRecodeCount - 1) / 200)
                        {
                            // The last block takes the remainder: 450 rows leave 450 % 200 = 50,
                            // while 400 rows give 0, which becomes a full 200 so that rows 200 to
                            // 399 are still sent.
                            blockCounts = (csvRecodeCount) % 200;
                            if (blockCounts == 0)
                            {
                                blockCounts = 200;
                            }
                        }
                        else
                        {
                            blockCounts = 200;    //最大値
                        }
                        sforce.sObject[] contacts = new sforce.sObject[blockCounts];
                        for (uint j = 0; j < blockCounts; j++)
                        {
                            sforce.Contact contact = new sforce.Contact();
                            // Index 200*k+j maps block k, slot j to its row; for example, k=2, j=5
                            // is row 405.
                            contact.FirstName = Persons[200*k+j].FName;
                            contact.LastName = Persons[200*k+j].LName;
                            contact.Title = Persons[200*k+j].Title;
                            contact.Department = Persons[200*k+j].Assign;
                            contact.Phone = Persons[200*k+j].Tel1_A;
                            contact.MobilePhone = Persons[200*k+j].Tel2_A;
                            contact.Fax = Persons[200*k+j].Fax_A;
								//Email訂正
								string sempl = Persons[200*k+j].Email_A;
								int iatI = sempl.IndexOf("@");
								int idotI = sempl.IndexOf(".");
								if ((iatI > 0) && (idotI > 0) && (iatI < sempl.Length) && (idotI < sempl.Length))
								{
	                            	contact.Email = Persons[200*k+j].Email_A;	
								}
								else
								{
									contact.Email = "";
								}
                                // The mailing address comes from the A group: Address_1_A as
                                // state, Address_2_A as city and Address_3_A as street.
                                contact.MailingPostalCode = Persons[200 * k + j].Zip_A;
                                contact.MailingState = Persons[200 * k + j].Address_1_A;
                                contact.MailingCity = Persons[200 * k + j].Address_2_A;
                                contact.MailingStreet = Persons[200 * k + j].Address_3_A;
                                contact.Description = Persons[200 * k + j].Memo;
                            //会社名の処理
                            if (Persons[200 * k + j].CName.Length > 0)
                            {
                                // A blank company name skips the lookup and leaves AccountId
                                // unset; otherwise the full Account scan runs once for this row.
                                contact.AccountId = queryCompanyNameToCompanyID(Persons[200 * k + j].CName);
                                //社名が存在しない場合はAccountを登録する。
                                if (contact.AccountId == null)
                                {
                                    // When no Account has this exact name, one is created from the
                                    // row's A-group phone, fax and address; if creation fails, the
                                    // Contact is sent with a null AccountId.
                                    if (CreateAccountfromContact(Persons[200 * k + j].CName,
                                        Persons[200 * k + j].Tel1_A,
                                        Persons[200 * k + j].Fax_A,
                                        Persons[200 * k + j].Zip_A,
                                        Persons[200 * k + j].Address_1_A,
                                        Persons[200 * k + j].Address_2_A,
                                        Persons[200 * k + j].Address_3_A) == true)
                                    {
                                        System.Threading.Thread.Sleep(50);
                                        // The second lookup picks up the Id of the new Account by
                                        // the same exact-name rule.
                                        contact.AccountId = queryCompanyNameToCompanyID(Persons[200 * k + j].CName);
                                        accountCount++;
                                    }
                                }
                            }
                            contacts[j] = contact;
                            // Progress gets the 1-based count of rows prepared so far; for
                            // example, 201 for the first row of the second block.
                            transmit.GetTransmitDataSize(200 * k + j + 1);
                        }
                        try
                        {
                            // One create call sends the whole block, and results come back per
                            // record in input order, so index j matches slot j of contacts.
                            SaveResult[] saveResults = binding.create(contacts);
                            for (int j = 0; j < saveResults.Length; j++)
                            {
                                if (saveResults[j].success)
                                {
                                    System.Console.WriteLine("An Account was created with Id: {0}", saveResults[j].id);
                                    // Only successful results are counted; failed ones are logged
                                    // with their status codes and the loop moves on.
                                    writedRecords++;
                                }
                                else
                                {
                                    System.Console.WriteLine("Item {0} had an error updating", j);
                                    foreach (sforce.Error error in saveResults[j].errors)
                                    {
                                        System.Console.WriteLine("Error code is: {0}", error.statusCode.ToString());
                                        System.Console.WriteLine("Error message: {0}", error.message);
                                    }
                                }
                            }
                        }
                        catch (SoapException s)
                        {
                            System.Console.WriteLine(s.Code);
                            System.Console.WriteLine(s.Message);
                            // A SOAP fault on a block ends the upload: later blocks are not sent,
                            // but logout still runs and the method still returns true with the
                            // count so far.
                            break;
                        }
                        // Waits one second after every block, including the last.
                        System.Threading.Thread.Sleep(1000);
                    }
                    //ログアウト
                    logout();
                    System.Console.WriteLine();
                    System.Console.WriteLine("書き込んだレコード数： {0}", writedRecords);
                    // writedCount is set only on this path, so on a false return the caller's
                    // value stays as passed in.
                    writedCount = writedRecords;
                }
                else
                {
                    transmit.SetText("Salesforceへログインできません");
                    transmit.ShowErrorMessage(3, "Salesforceへログインできませんでした。 ID、パスワード、セキュリティトークンをご確認ください。");
                    return (false);
                }
            }
            else
            {
                // Returns false for an empty input, as for a failed login after its error is shown.
                return (false);
            }
            return (true);
       }
        // 会社名、電話番号、住所から、Accountを登録する。
        // 登録できれば true を返す

        public Boolean CreateAccountfromContact(string cName, string aTel, string aFax,
            string aPostCode, string aState, string aCity, string aStreet)
        {
            // Creates one Account from the company name, phone, fax and address parts, using the
            // billing fields; returns true only when the single result succeeds, while a failed
            // result or a SOAP fault is only logged and gives false.
            Console.WriteLine();
            Console.WriteLine("CreateAccountfromContact - Salesforce 取引先責任者のデータから取引先を追加・・・");

            bool success = false;
            // create takes an sObject array, so the single Account goes in a one-element array.
            sforce.sObject[] accounts = new sforce.sObject[1];

            sforce.Account account = new sforce.Account();
            account.Name = cName;
            account.Phone = aTel;
            account.Fax = aFax;
            account.BillingPostalCode = aPostCode;
            account.BillingState = aState;
            account.BillingCity = aCity;
            account.BillingStreet = aStreet;

            accounts[0] = account;
            try
            {
                SaveResult[] saveResults = binding.create(accounts);
                for (int j = 0; j < saveResults.Length; j++)
                {
                    if (saveResults[j].success)
                    {
                        System.Console.WriteLine("An Account was created with Id: {0}", saveResults[j].id);
                        success = true;
                    }
                    else
                    {
                        System.Console.WriteLine("Item {0} had an error updating", j);
                        foreach (sforce.Error error in saveResults[j].errors)
                        {
                            System.Console.WriteLine("Error code is: {0}", error.statusCode.ToString());
                            System.Console.WriteLine("Error message: {0}", error.message);
                        }
                    }
                }

            }
            catch (SoapException s)
            {
                System.Console.WriteLine(s.Code);
                System.Console.WriteLine(s.Message);
            }
            return (success);

        }
        // Contactオブジェクト(Accountが存在してい無いとエラーとなる)にデータを保存する

        public Boolean SaveDataToContactNoAddAccount(ref UInt32 writedCount)
        {
            // Uses the same block upload as SaveDataToContactAddAccount but never creates
            // Accounts: each Contact gets the Id of an existing exact-name Account or null, and
            // Tel1_A is written to HomePhone as well as Phone.
            Console.WriteLine();
            Console.WriteLine("SaveDataToContactNoAddAccount - Salesforce 取引先責任者へデータ保存(存在しない取引先があっても追加しない)・・・");

            UInt32 writedRecords = 0;
            UInt32 blockCounts;
            if (csvRecodeCount > 0)
            {
                transmit.SetText("Salesforce 接続中です");
                connectEnable = login();
                if (connectEnable == true)
                {
                    Console.WriteLine("--------- Contact -------------");
                    transmit.SetText("データ転送中");
                    // Same block split as above: k runs from 0 to (count-1)/200, and the last
                    // block takes count % 200 or a full 200.
                    for (uint k = 0; k <= (csvRecodeCount - 1) / 200; k++)
                    {
                        if (k == (csvRecodeCount - 1) / 200)
                        {
                            blockCounts = (csvRecodeCount) % 200;
                            if (blockCounts == 0)
                            {
                                blockCounts = 200;
                            }
                        }
                        else
                        {
                            blockCounts = 200;    //最大値
                        }
                        sforce.sObject[] contacts = new sforce.sObject[blockCounts];
                        for (uint j = 0; j < blockCounts; j++)
                        {
                            sforce.Contact contact = new sforce.Contact();
                            contact.FirstName = Persons[200*k+j].FName;
                            contact.LastName = Persons[200*k+j].LName;
                            contact.Title = Persons[200*k+j].Title;
                            contact.Department = Persons[200*k+j].Assign;
                            contact.Phone = Persons[200*k+j].Tel1_A;
                            contact.MobilePhone = Persons[200*k+j].Tel2_A;
                            contact.Fax = Persons[200*k+j].Fax_A;
								//Email訂正
								string sempl = Persons[200*k+j].Email_A;
								int iatI = sempl.IndexOf("@");
								int idotI = sempl.IndexOf(".");
								if ((iatI > 0) && (idotI > 0) && (iatI < sempl.Length) && (idotI < sempl.Length))
								{
	                            	contact.Email = Persons[200*k+j].Email_A;	
								}
								else
								{
									contact.Email = "";
								}
	                        contact.MailingPostalCode = Persons[200*k+j].Zip_A;
                            contact.HomePhone = Persons[200 * k + j].Tel1_A;
                            contact.MailingState = Persons[200 * k + j].Address_1_A;
                            contact.MailingCity = Persons[200 * k + j].Address_2_A;
                            contact.MailingStreet = Persons[200 * k + j].Address_3_A;
                            contact.Description = Persons[200 * k + j].Memo;
                            //会社名の処理
                            contact.AccountId = queryCompanyNameToCompanyID(Persons[200 * k + j].CName);
                            contacts[j] = contact;
                            transmit.GetTransmitDataSize(200 * k + j + 1);
                        }
                        try
                        {
                            SaveResult[] saveResults = binding.create(contacts);
                            for (int j = 0; j < saveResults.Length; j++)
                            {
                                if (saveResults[j].success)
                                {
                                    System.Console.WriteLine("An Account was created with Id: {0}", saveResults[j].id);
                                    writedRecords++;
                                }
                                else
                                {
                                    System.Console.WriteLine("Item {0} had an error updating", j);
                                    foreach (sforce.Error error in saveResults[j].errors)
                                    {
                                        System.Console.WriteLine("Error code is: {0}", error.statusCode.ToString());
                                        System.Console.WriteLine("Error message: {0}", error.message);
                                    }
                                }
                            }
                        }
                        catch (SoapException s)
                        {
                            System.Console.WriteLine(s.Code);
                            System.Console.WriteLine(s.Message);
                            // A SOAP fault stops the remaining blocks; logout and the true return
                            // still follow.
                            break;
                        }
                        System.Threading.Thread.Sleep(1000);
                    }
                    //ログアウト
                    logout();
                    System.Console.WriteLine();
                    System.Console.WriteLine("書き込んだレコード数： {0}", writedRecords);
                    writedCount = writedRecords;
                }
                else
                {
                    transmit.SetText("Salesforceへログインできません");
                    transmit.ShowErrorMessage(3, "Salesforceへログインできませんでした。ID、パスワード、セキュリティトークンをご確認ください。");
                    return (false);
                }
            }
            else
            {
                return (false);
            }
            return (true);
        }
        // CompanyName から同一ＤＢのＩＤを取得する

        private String queryCompanyNameToCompanyID(String svalue)
        {
            // Reads every Account page by page and compares each Name to svalue; returns the
            // matched Id, or null when nothing matches or the first query throws.
            Console.WriteLine();
            Console.WriteLine("SaveDataToLead - Salesforce query 社名->社名ID・・・");

            String cId = null;
            sforce.QueryResult qr = null;

            // The options are set on the shared binding, so the 250-record batch size stays in
            // place for later queries on this session.
            binding.QueryOptionsValue = new QueryOptions();
            binding.QueryOptionsValue.batchSize = 250;
            binding.QueryOptionsValue.batchSizeSpecified = true;
            try
            {
                // The query has no WHERE clause, so each call fetches all Accounts and filtering
                // happens locally; only Id and Name are read from the records.
                qr = binding.query("select Id,Name,AccountNumber,AccountSource,AnnualRevenue,BillingCity,BillingCountry,BillingPostalCode,BillingState,Description,Fax,IsDeleted,Jigsaw,LastActivityDate,MasterRecordId,NumberOfEmployees,OwnerId,Ownership,ParentId,Phone,Rating,ShippingCity,ShippingCountry,ShippingPostalCode,ShippingState,ShippingStreet,Sic,SicDesc,Site,TickerSymbol,Type,Website from Account");
                bool done = false;

                // size is the total record count; 0 means there are no Accounts at all, and null
                // is returned.
                if (qr.size > 0)
                {
                    System.Console.WriteLine("Logged-in user can see " + qr.records.Length + " contact records.");
                    while (!done) {
                        System.Console.WriteLine("");
                        for (int i = 0; i < qr.records.Length; ++i)
                        {
                            sforce.Account anAccount = (sforce.Account)qr.records[i];
                            //あいまい調査は不可との結論'11/5/17 に従う。
                            if (anAccount.Name.Equals(svalue))
                            {
                                cId = anAccount.Id;
                                System.Console.WriteLine("Account " + (i + 1) + ": " + anAccount.Name);
                                System.Console.WriteLine("Account.Id " + (i + 1) + ": " + anAccount.Id);
                                // break only leaves this page's loop, and paging continues, so a
                                // match on a later page replaces an earlier one.
                                break;
                            }
                        }
                        if (qr.done)
                        {
                            done = true;
                        }
                        else
                        {
                            // queryMore with the locator fetches the next page until the server
                            // marks the result done.
                            qr = binding.queryMore(qr.queryLocator);
                        }
                    }
                }
                else
                {
                        System.Console.WriteLine("No records found.");
                }
            }
            catch (Exception e)
            {
                // Any exception, including one from queryMore mid-way, is logged, and the Id found
                // so far (possibly null) is returned.
                System.Console.WriteLine("\nFailed to execute query succesfully,error message was: \n{0}", e.Message);
            }
            return cId;
        }
       
        // Leadオブジェクトにデータを保存する

        public Boolean SaveDataToLead(ref UInt32 writedCount)
        {
            // Uploads every row as a Lead in the same 200-record blocks as the Contact methods,
            // with no Account lookup; the return value and writedCount follow the same rules.
            Console.WriteLine();
            Console.WriteLine("SaveDataToLead - Salesforce リードへデータ保存・・・");

            UInt32 writedRecords = 0;
            UInt32 blockCounts;
            if (csvRecodeCount > 0)
            {
                transmit.SetText("Salesforce 接続中です");
                connectEnable = login();
                if (connectEnable == true)
                {
                    Console.WriteLine("--------- Lead -------------");
                    transmit.SetText("データ転送中");
                    for (uint k = 0; k <= (csvRecodeCount-1)/200; k++)
                    {
	                    if (k==(csvRecodeCount-1)/200)
	                    {
		                    blockCounts = (csvRecodeCount)%200;
		                    if (blockCounts==0)
		                    {
			                    blockCounts = 200;
		                    }
	                    }else{
		                    blockCounts = 200;	//最大値
	                    }
	                    sforce.sObject[] leads = new sforce.sObject[blockCounts];
	                    for (uint j = 0; j < blockCounts; j++)
	                    {
	                        sforce.Lead lead = new sforce.Lead();
	                        lead.FirstName = Persons[200*k+j].FName;
	                        lead.LastName = Persons[200*k+j].LName;
	                        if (Persons[200*k+j].CName.Length > 0)
	                        {
	                            // An empty company name is replaced by fixed placeholder text, so
	                            // Company is never sent empty.
	                            lead.Company = Persons[200*k+j].CName;
	                        }
	                        else
	                        {
	                            lead.Company = "社名なし";
	                        }
	                        lead.Title = Persons[200*k+j].Title;
	                        lead.Phone = Persons[200*k+j].Tel1_A;
	                        lead.MobilePhone = Persons[200*k+j].Tel2_A;
	                        lead.Fax = Persons[200*k+j].Fax_A;
								//Email訂正
								string sempl = Persons[200*k+j].Email_A;
								int iatI = sempl.IndexOf("@");
								int idotI = sempl.IndexOf(".");
								if ((iatI > 0) && (idotI > 0) && (iatI < sempl.Length) && (idotI < sempl.Length))
								{
	                        	lead.Email = Persons[200*k+j].Email_A;	
								}
								else
								{
									lead.Email = "";
								}
	                        // Unlike the Contact methods, the Lead also gets Url_A as Website and
	                        // the A address as PostalCode, State, City and Street.
	                        lead.Website = Persons[200*k+j].Url_A;
	                        lead.PostalCode = Persons[200*k+j].Zip_A;
	                        lead.State = Persons[200*k+j].Address_1_A;
	                        lead.City = Persons[200*k+j].Address_2_A;
	                        lead.Street = Persons[200*k+j].Address_3_A;
	                        lead.Description = Persons[200*k+j].Memo;

	                        leads[j] = lead;
	                        transmit.GetTransmitDataSize(200*k+j+1);
	                    }
	                    try
	                    {
	                        SaveResult[] saveResults = binding.create(leads);
	                        for (int j = 0; j < saveResults.Length; j++)
	                        {
	                            if (saveResults[j].success)
	                            {
	                                System.Console.WriteLine("An Account was created with Id: {0}", saveResults[j].id);
	                                writedRecords++;
	                            }
	                            else
	                            {
	                                System.Console.WriteLine("Item {0} had an error updating", j);
	                                foreach (sforce.Error error in saveResults[j].errors)
	                                {
	                                    System.Console.WriteLine("Error code is: {0}", error.statusCode.ToString());
	                                    System.Console.WriteLine("Error message: {0}", error.message);
	                                }
	                            }
	                        }
	                    }
	                    catch (SoapException s)
	                    {
	                        System.Console.WriteLine(s.Code);
	                        System.Console.WriteLine(s.Message);
	                        // A SOAP fault stops the remaining blocks; logout and the true return
	                        // still follow.
	                        break;
	                    }
	                    System.Threading.Thread.Sleep(1000);
                    }
                    //ログアウト
                    logout();
                    System.Console.WriteLine();
                    System.Console.WriteLine("書き込んだレコード数： {0}", writedRecords);
                    writedCount = writedRecords;
                }
                else
                {
                    transmit.SetText("Salesforceへログインできません");
                    transmit.ShowErrorMessage(3, "Salesforceへログインできませんでした。ID、パスワード、セキュリティトークンをご確認ください。");
                    return (false);
                }
            }
            else
            {
                return (false);
            }
            return (true);
        }

        // 指定のcsvファイルを読み込んで、Personsオブジェクトに割り当てる

        public Boolean CsvReadSetPersons()
        {
            // Reads the file twice: the first pass counts lines to size Persons, and the second
            // keeps only rows with enough quoted fields, packed from index 0; returns false for a
            // null path or when no row parses.
            if (FilePath == null)
            {
                return false;
            }
            //ファイル全体読み込み
            using (StreamReader csv = new StreamReader(FilePath))
            {
                String line;
                //行数の取得
                while ((line = csv.ReadLine()) != null)
                {
                    // Every line is counted here, blank or malformed ones included.
                    csvRecodeCount++;
                    Console.WriteLine(line);

                }
            }
            UInt32 readedCount = 0;
            Persons = new Person[csvRecodeCount];
            //ファイル全体読み込み
            using (StreamReader csv = new StreamReader(FilePath))
            {
                String line;
                readedCount = 0;
                while ((line = csv.ReadLine()) != null)
                {
                    Console.WriteLine(line);
                    // Splitting on the double quote puts each quoted field at an odd index:
                    // "a","b" splits into "", a, ",", b, "", so field n (from 0) is buf[2n+1]; a
                    // field containing a double quote shifts every later index.
                    String[] buf = line.Split('"');
                    int count = buf.Length;
                    // 29 quoted fields give 59 pieces, and 58 is the least that still makes
                    // buf[57], the Memo column, exist; lines with fewer pieces are skipped
                    // silently.
                    if (count >= 58)
                    {
                        aPerson.FName = buf[1];
                        aPerson.LName = buf[3];
                        aPerson.CName = buf[5];
                        aPerson.Assign = buf[7];
                        aPerson.Title = buf[9];
                        // Math.Min keeps Substring in range: a 25-character value keeps its first
                        // 20 characters, and shorter values pass unchanged.
                        aPerson.Zip_A = buf[11].Substring(0, Math.Min(buf[11].Length, 20));
                        aPerson.Address_1_A = buf[13].Substring(0, Math.Min(buf[13].Length, 20));
                        aPerson.Address_2_A = buf[15].Substring(0, Math.Min(buf[15].Length, 40));
                        aPerson.Address_3_A = buf[17].Substring(0, Math.Min(buf[17].Length, 255));
                        aPerson.Place_A = buf[19];
                        aPerson.Tel1_A = buf[21];
                        aPerson.Tel4_A = buf[23];
                        aPerson.Fax_A = buf[25];
                        aPerson.Tel2_A = buf[27];
                        aPerson.Email_A = buf[29];
                        aPerson.Url_A = buf[31].Substring(0, Math.Min(buf[31].Length, 255));
                        aPerson.Zip_B = buf[33].Substring(0, Math.Min(buf[33].Length, 20));
                        aPerson.Address_1_B = buf[35].Substring(0, Math.Min(buf[35].Length, 20));
                        aPerson.Address_2_B = buf[37].Substring(0, Math.Min(buf[37].Length, 40));
                        aPerson.Address_3_B = buf[39].Substring(0, Math.Min(buf[39].Length, 255));
                        aPerson.Place_B = buf[41];
                        aPerson.Tel1_B = buf[43];
                        aPerson.Tel4_B = buf[45];
                        aPerson.Fax_B = buf[47];
                        aPerson.Tel2_B = buf[49];
                        aPerson.Email_B = buf[51];
                        aPerson.Url_B = buf[53].Substring(0, Math.Min(buf[53].Length, 255));
                        aPerson.Remark = buf[55];
                        aPerson.Memo = buf[57];
                        // readedCount advances only for kept rows, so Persons has no gaps up to
                        // the final count.
                        Persons[readedCount] = aPerson;
                        readedCount++;
                    }
                }
            }
            // 有効なレコード数のみを転送対象とする
            csvRecodeCount = readedCount;
            // With csvRecodeCount now equal to the kept-row count, a file of only unparsable lines
            // returns false here.
            if (readedCount == 0)
            {
                return false;
            }
            return (true);
        }

        // Plug In の環境設定画面から呼ばれた際に、設定の確認を行う場合に使用します。
		// 接続チェックをする

        public void CheckSFSconnect()
        {
            // Logs in with the current credentials, lists the object types and logs out;
            // connectEnable is false again when this returns in either case, since logout clears
            // it.
            Console.WriteLine();
            Console.WriteLine("CheckSFSconnect - Salesforce サーバーへ接続チェック・・・");
            connectEnable = login();
            if (connectEnable == true)
            {
                describeGlobal();
                logout();
            }
        }
        // Salesforceに接続する

        private Boolean login()
        {

            // The console shows fixed text here, not the real user name or password.
            System.Console.WriteLine("Enter username: username");
            String username = UserName;

            System.Console.WriteLine("Enter password: ********");
            // The security token is appended directly to the password; for example, "pass" and
            // "TOKEN" are sent as "passTOKEN".
            String password = UserPassword + UserSecuToken;

            // A new binding per login drops any earlier session header or URL.
            binding = new sforce.SforceService();
            binding.Timeout = 60000;
            LoginResult lr;
            try
            {
                System.Console.WriteLine("LOGGING IN NOW...");
                // Only SoapException is caught; other exceptions from the call propagate to the
                // caller.
                lr = binding.login(username, password);
            }
            catch (SoapException s)
            {
                System.Console.WriteLine(s.Code);
                System.Console.WriteLine("An unexpected error has occurred: " + s.Message);
                System.Console.WriteLine(s.StackTrace);
                return false;
            }

            // An expired password counts as a failed login even though the call succeeded, and no
            // session is set on the binding.
            if (lr.passwordExpired)
            {
                System.Console.WriteLine("An error has occurred. Your password has expired.");
                return false;
            }
            /** Once the client application has logged in successfully, it will use
             * the results of the login call to reset the endpoint of the service
              * to the virtual server instance that is servicing your organization
              */
            binding.Url = lr.serverUrl;
            // Every later call on binding goes to serverUrl and carries this session Id.
            binding.SessionHeaderValue = new SessionHeader();
            binding.SessionHeaderValue.sessionId = lr.sessionId;
            return true;
        }
        // Salesforceから切断する

        private void logout()
        {
            // The service logout is skipped when no session is live; the flag is cleared only
            // after the call returns, so an exception there leaves it true.
            if (connectEnable == true)
            {
                binding.logout();
                connectEnable = false;
            }
        }
        //  接続テスト

        private void describeGlobal()
        {
            // Prints every object type name the session can describe, then blocks on
            // Console.ReadLine until a line is read from standard input.
            DescribeGlobalResult dgr = binding.describeGlobal();

            System.Console.WriteLine("\nDescribe Global Results:\n");
            for (int i = 0; i < dgr.sobjects.Length; i++)
            {
                System.Console.WriteLine(dgr.sobjects[i].name);
            }

            System.Console.WriteLine("\n\nHit enter to continue...");
            System.Console.ReadLine();
        }

        public void EndDisConnection()
        {
            // Only closes the transmit dialog through ExitApplication; no logout is made.
            ExitApplication();
        }
        // Plug In の終了

        public void ExitApplication()
        {
            transmit.TransmitClose();
        }

        // ネットワークが使用可能かをチェックする

        private Boolean checknetworkAvailable()
        {
            // True when any network interface other than loopback or tunnel is up; it does not
            // test whether the Salesforce server can be reached.
            if (System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() == true)
            {
                Console.WriteLine("ネットワークに接続されています。");
                return (true);
            }
            else
            {
                Console.WriteLine("ネットワークに接続されていません。");
                return (false);
            }
            
        }
        // Not Using
        // Leadを指定データで Contact/Account に変換する

        private Boolean convertLead(string leadId, string contactId, string accountId,
             Boolean overWriteLeadSource, Boolean doNotCreateOpportunity, string opportunityName,
             string convertedStatus, Boolean sendEmailToOwner)
        {
            // Wraps the arguments in a single LeadConvert; returns false only when the call
            // throws, while a failed result is logged and still yields true.
            LeadConvert convert = new LeadConvert();

            convert.leadId = leadId;
            convert.contactId = contactId;
            convert.accountId = accountId;
            convert.overwriteLeadSource = overWriteLeadSource;
            convert.doNotCreateOpportunity = doNotCreateOpportunity;
            convert.opportunityName = opportunityName;
            convert.convertedStatus = convertedStatus;
            convert.sendNotificationEmail = sendEmailToOwner;

            LeadConvertResult[] convertResults = null;

            try
            {
                convertResults = binding.convertLead(new LeadConvert[] { convert });

                for (int i = 0; i < convertResults.Length; i++)
                {
                    if (convertResults[i].success)
                    {
                        System.Console.WriteLine("Conversion succeeded.\n");
                        LeadConvertResult result = convertResults[i];
                        System.Console.WriteLine("The new contact id is: " + result.contactId);
                    }
                    else
                    {
                        // Only the first error of a failed result is shown, which requires the
                        // errors array to have at least one entry.
                        System.Console.WriteLine("The conversion failed because: " + convertResults[i].errors[0].message);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Unexpected error encountered:\n\n" + ex.Message);
                return (false);
            }
            return (true);
        }
    }       //class Connection
} //namespace IxleLin
