-- The sample table that the tests and the example query.
drop table if exists customer;
create table customer (
	id bigint primary key,
	name varchar(40) not null,
	balance numeric(10, 2),
	born date,
	created timestamp(3),
	active boolean,
	code uuid
);
insert into customer values
	(1, 'Ana', 10.50, '1990-01-15', '2024-01-15 10:20:30.125', true, '0f8fad5b-d9cb-469f-a165-70867728950e'),
	(2, 'Bruno', 200, '1985-06-01', '2024-02-01 08:00:00', false, '7c9e6679-7425-40de-944b-e07fc1f90ae7'),
	(3, 'Carla', null, null, null, null, null);
