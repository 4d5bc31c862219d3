create table WangWang(ID integer primary key autoincrement, Account text, Password text, QQNumber text, UsedTimesForEnshrineShop integer not null default 0, UsedTimesForEnshrineProduct integer not null default 0);
create table WorkLog(ID integer primary key autoincrement, Time text, Message text, QQNumber text);
create table ConfigFileVersion(Citys text, TaoBaoCategory1 text, TaoBaoCategory2 text, TmallCategory1 text, TmallCategory2 text, UserAgent text);
insert into ConfigFileVersion values('', '', '', '', '', '');
